/*
 * Converts between iCalendar events and the Spread InputMan holiday types, in both directions. On
 * input, DetectHolidayType classifies an event by its recurrence rule: whether it is yearly and
 * whether it has both ByMonth and ByDay. ConvertEventToHolidayBase then hands the event to a
 * per-type converter that turns it into a month/day pair, flag sets or a date range. On output,
 * ConvertHolidayToEvent picks a branch by the holiday's runtime type; ranges become one event with
 * an exclusive end, and day-of-week holidays expand into one yearly event per weekday and
 * position. The flag helpers map flag enums to ints, DayOfWeek or iCalendarDay and back, and when
 * no year is given the current clock year is used.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Win.Spread.InputMan.CellType;
using DayOfWeek = System.DayOfWeek;

namespace GrapeCity.iCalendar
{
    /// <summary>
    /// Holds no state; every member is static, so calls may come in any order.
    /// </summary>
    internal class iCalendarConverter
    {
        #region convert to holiday

        /// <summary>
        /// Converts iCalendarEvent to HolidayBase.
        /// </summary>
        /// <param name="e">iCalendarEvent</param>
        /// <returns>HolidayBase</returns>
        public static HolidayBase ConvertEventToHolidayBase(iCalendarEvent e)
        {
            // e and its RecurrenceRule must be non-null, because DetectHolidayType reads
            // RecurrenceRule before any null check.
            var type = DetectHolidayType(e);
            switch (type)
            {
                case ConvertHolidayType.Holiday:
                    return ConvertEventToHoliday(e);
                case ConvertHolidayType.ForceHoliday:
                    return ConvertEventToForceHoliday(e);
                case ConvertHolidayType.ForceWorkday:
                    return ConvertEventToForceWorkday(e);
                case ConvertHolidayType.DayOfWeekHoliday:
                    return ConvertEventToDayOfWeekHoliday(e);
                case ConvertHolidayType.ForceDayOfWeekHoliday:
                    return ConvertEventToForceDayOfWeekHoliday(e);
                case ConvertHolidayType.ForceDayOfWeekWorkday:
                    return ConvertEventToForceDayOfWeekWorkday(e);
                default:
                    break;
            }
            // Reached only when the detected type matches none of the cases above; callers then
            // get null instead of a holiday.
            return null;
        }

        /// <summary>
        /// Converts iCalendarEvent to ForceHoliday.
        /// </summary>
        /// <param name="e">iCalendarEvent</param>
        /// <returns>ForceHoliday</returns>
        public static ForceHoliday ConvertEventToForceHoliday(iCalendarEvent e)
        {
            if (e == null) return null;
            
            // An End at midnight is taken as exclusive, so one day is taken off: 2024-01-01 00:00
            // to 2024-01-03 00:00 becomes a holiday from 1 Jan to 2 Jan. An End with a time of day
            // is kept as it is.
            return new ForceHoliday(e != null ? e.Summary : null, e.Start, IsWholeDay(e.End) ? e.End.AddDays(-1) : e.End);
        }

        /// <summary>
        /// Converts iCalendarEvent to ForceWorkday.
        /// </summary>
        /// <param name="e">iCalendarEvent</param>
        /// <returns>ForceWorkday</returns>
        public static ForceWorkday ConvertEventToForceWorkday(iCalendarEvent e)
        {
            if (e == null) return null;

            // Trims the end date the same way as ConvertEventToForceHoliday, so a midnight End
            // loses one day and any other End is kept.
            return new ForceWorkday(e != null ? e.Summary : null, e.Start, IsWholeDay(e.End) ? e.End.AddDays(-1) : e.End);
        }

        /// <summary>
        /// Converts iCalendarEvent to Holiday.
        /// </summary>
        /// <param name="e">iCalendarEvent</param>
        /// <returns>Holiday</returns>
        public static Holiday ConvertEventToHoliday(iCalendarEvent e)
        {
            // A null event gives null rather than an exception.
            if (e == null) return null;
            // Only month and day survive, so the year is dropped: 2023-12-30 to 2024-01-02 00:00
            // becomes 12/30 to 1/1 after the exclusive end is trimmed.
            var dt = e.End;
            if (IsWholeDay(dt))
            {
                dt = dt.AddDays(-1);
            }
            return new Holiday(e != null ? e.Summary : null, e.Start.Month, e.Start.Day, dt.Month, dt.Day);
        }

        /// <summary>
        /// Converts iCalendarEvent to DayOfWeekHoliday.
        /// </summary>
        /// <param name="e">iCalendarEvent</param>
        /// <returns>DayOfWeekHoliday</returns>
        public static DayOfWeekHoliday ConvertEventToDayOfWeekHoliday(iCalendarEvent e)
        {
            if (e == null) return null;
            // Uses the same test DetectHolidayType uses for DayOfWeekHoliday; when the rule lacks
            // it, the start date alone supplies the month, the weekday and its position.
            if (e.RecurrenceRule.Frequency == FrequencyType.Yearly &&
                e.RecurrenceRule.ByMonth.Count > 0 &&
                e.RecurrenceRule.ByDay.Count > 0)
            {
                #region by month and by day

                // Every ByMonth entry is combined into one set of flags; numbers outside 1 to 12
                // add nothing.
                var month = GetMonthFlags(e.RecurrenceRule.ByMonth);
                DayOfWeekFlags week;
                DayOfWeekInMonthFlags dayofweekinmonth;
                // A ByDay entry without a sequence number adds All to the position flags; numbered
                // entries add only their own position.
                GetDayOfWeekFlags(e.RecurrenceRule.ByDay, out week, out dayofweekinmonth);
                // When the combined position is exactly All and BYSETPOS is present, the positions
                // are rebuilt from BySetPos instead. For example, BYDAY=MO with BYSETPOS=2 gives
                // Second.
                if (e.RecurrenceRule.BySetPos.Count > 0 && dayofweekinmonth == DayOfWeekInMonthFlags.All)
                {
                    dayofweekinmonth = DayOfWeekInMonthFlags.NotSet;
                    for (int i = 0; i < e.RecurrenceRule.BySetPos.Count; i++)
                    {
                        // A BySetPos value other than 1 to 5 or -1 maps to NotSet and adds no
                        // position.
                        dayofweekinmonth |= GetDayOfWeekInMonthFlags(e.RecurrenceRule.BySetPos[i]);
                    }
                }
                return new DayOfWeekHoliday(e != null ? e.Summary : null, month, dayofweekinmonth, week);

                #endregion
            }
            else
            {
                // The position comes from where the start date falls in its month. For example,
                // 2024-05-27 is the fourth Monday of May, so it gives Fourth (not Last), while
                // 2024-05-31, the fifth Friday, gives Last.
                return new DayOfWeekHoliday(
                    e != null ? e.Summary : null,
                    GetMonthFlags(e.Start.Month),
                    GetDayOfWeekInMonthFlags(e.Start),
                    GetDayOfWeekFlags(e.Start.DayOfWeek));
            }
        }

        /// <summary>
        /// Converts iCalendarEvent to ForceDayOfWeekHoliday.
        /// </summary>
        /// <param name="e">iCalendarEvent</param>
        /// <returns>ForceDayOfWeekHoliday</returns>
        public static ForceDayOfWeekHoliday ConvertEventToForceDayOfWeekHoliday(iCalendarEvent e)
        {
            // Unlike the converters above, this one has no null guard, so e must be non-null. The
            // year of Start is kept, which ties the holiday to that single year.
            return new ForceDayOfWeekHoliday(
                e != null ? e.Summary : null,
                e.Start.Year,
                GetMonthFlags(e.Start.Month),
                GetDayOfWeekInMonthFlags(e.Start),
                GetDayOfWeekFlags(e.Start.DayOfWeek));
        }

        /// <summary>
        /// Converts iCalendarEvent to ForceDayOfWeekWorkday.
        /// </summary>
        /// <param name="e">iCalendarEvent</param>
        /// <returns>ForceDayOfWeekWorkday</returns>
        public static ForceDayOfWeekWorkday ConvertEventToForceDayOfWeekWorkday(iCalendarEvent e)
        {
            // Builds its result the same way as ConvertEventToForceDayOfWeekHoliday: the year,
            // month, position and weekday all come from Start.
            return new ForceDayOfWeekWorkday(
                e != null ? e.Summary : null,
                e.Start.Year,
                GetMonthFlags(e.Start.Month),
                GetDayOfWeekInMonthFlags(e.Start),
                GetDayOfWeekFlags(e.Start.DayOfWeek));
        }

        #endregion

        #region convert to event

        /// <summary>
        /// Converts HolidayBase to iCalendarEvent.
        /// </summary>
        /// <param name="h">HolidayBase</param>
        /// <returns>iCalendarEvent</returns>
        public static iCalendarEvent[] ConvertHolidayToEvent(HolidayBase h)
        {
            // Picks a branch by runtime type. It returns null for any other type, and also when a
            // day-of-week conversion returns null because one of its flag sets is NotSet.
            if (h is Holiday)
            {
                return new iCalendarEvent[] { ConvertHolidayToEvent(h as Holiday) };
            }
            else if (h is ForceHoliday)
            {
                return new iCalendarEvent[] { ConvertHolidayToEvent(h as ForceHoliday) };
            }
            else if (h is ForceWorkday)
            {
                return new iCalendarEvent[] { ConvertHolidayToEvent(h as ForceWorkday) };
            }
            else if (h is DayOfWeekHoliday)
            {
                var ddays = ConvertHolidayToEvent(h as DayOfWeekHoliday);
                // When ddays is null, control falls through to the final null return.
                if (ddays != null) return ddays.ToArray();
            }
            else if (h is ForceDayOfWeekHoliday)
            {
                var ddays = ConvertHolidayToEvent(h as ForceDayOfWeekHoliday);
                if (ddays != null) return ddays.ToArray();
            }
            else if (h is ForceDayOfWeekWorkday)
            {
                var ddays = ConvertHolidayToEvent(h as ForceDayOfWeekWorkday);
                if (ddays != null) return ddays.ToArray();
            }
            return null;
        }

        /// <summary>
        /// Converts Holiday to iCalendarEvent.
        /// </summary>
        /// <param name="h">Holiday</param>
        /// <returns>iCalendarEvent</returns>
        public static iCalendarEvent ConvertHolidayToEvent(Holiday h)
        {
            // The year is picked only so that DateTime can be built; the recurrence rule added
            // below, not this year, carries the yearly meaning.
            iCalendarEvent t = new iCalendarEvent();
            t.Summary = h.Name;
            // GetYear returns the current year, or the latest leap year up to now when the date is
            // 29 February, so that the DateTime constructor accepts it.
            var syear = GetYear(h.StartMonth, h.StartDay);
            var eyear = GetYear(h.EndMonth, h.EndDay);
            var sy = syear;
            // Taking the smaller year keeps both dates valid in the same year. For example, in
            // 2025, 29 Feb to 5 Mar gives 2024 and 2024 and yields 2024-02-29 to 2024-03-05.
            if (sy > eyear) sy = eyear;
            var dtstart = new DateTime(sy, h.StartMonth, h.StartDay);
            var dtend = new DateTime(sy, h.EndMonth, h.EndDay);
            // When the end month and day come earlier in the year than the start, the two are
            // swapped, so Start never exceeds End.
            if (dtstart > dtend)
            {
                SetEventStartAndEnd(t, dtend, dtstart);
            }
            else
            {
                SetEventStartAndEnd(t, dtstart, dtend);
            }
            // Adds a bare yearly rule with no ByMonth or ByDay. This matches what
            // DetectHolidayType reads back as a Holiday.
            if (h.IsYearly)
            {
                t.RecurrenceRule = new iCalendarRecurrenceRule() { Frequency = FrequencyType.Yearly };
            }
            return t;
        }

        /// <summary>
        /// Converts ForceHoliday to iCalendarEvent.
        /// </summary>
        /// <param name="h">ForceHoliday</param>
        /// <returns>iCalendarEvent</returns>
        public static iCalendarEvent ConvertHolidayToEvent(ForceHoliday h)
        {
            iCalendarEvent t = new iCalendarEvent();
            t.Summary = h.Name;
            // Reversed ranges are stored swapped, so the event's Start is never after its End.
            if (h.Start > h.End)
            {
                SetEventStartAndEnd(t, h.End, h.Start);
            }
            else
            {
                SetEventStartAndEnd(t, h.Start, h.End);
            }
            return t;
        }

        /// <summary>
        /// Converts ForceWorkday to iCalendarEvent.
        /// </summary>
        /// <param name="h">ForceWorkday</param>
        /// <returns>iCalendarEvent</returns>
        public static iCalendarEvent ConvertHolidayToEvent(ForceWorkday h)
        {
            iCalendarEvent t = new iCalendarEvent();
            t.Summary = h.Name;
            // Orders the range the same way as the ForceHoliday overload.
            if (h.Start > h.End)
            {
                SetEventStartAndEnd(t, h.End, h.Start);
            }
            else
            {
                SetEventStartAndEnd(t, h.Start, h.End);
            }
            return t;
        }

        /// <summary>
        /// Set start and end date.
        /// </summary>
        /// <param name="e">Event</param>
        /// <param name="s">Start</param>
        /// <param name="d">End</param>
        private static void SetEventStartAndEnd(iCalendarEvent e,DateTime s,DateTime d)
        {
            // Undoes the AddDays(-1) in the event-to-holiday converters. A midnight end such as
            // 2024-01-03 00:00 is stored as 2024-01-04, so it becomes exclusive again and a round
            // trip gives back the same inclusive range.
            e.Start = s;
            e.End = d;
            if (IsWholeDay(d))
            {
                e.End = d.AddDays(1);
            }
        }

        /// <summary>
        /// Converts DayOfWeekHoliday to iCalendarEvents
        /// </summary>
        /// <param name="h">DayOfWeekHoliday</param>
        /// <returns>iCalendarEvent[]</returns>
        /// <remarks>
        /// DayOfWeekHoliday can represents two or more iCalendarEvents.
        /// </remarks>
        public static List<iCalendarEvent> ConvertHolidayToEvent(DayOfWeekHoliday h)
        {
            // With no year given, ConvertDayOfWeekHolidayToEvent uses the current year to pick the
            // start dates.
            return ConvertDayOfWeekHolidayToEvent(h.Name, h.Month, h.DayOfWeek, h.DayOfWeekInMonth, null);
        }

        /// <summary>
        /// Converts ForceDayOfWeekHoliday to iCalendarEvent.
        /// </summary>
        /// <param name="h">ForceDayOfWeekHoliday</param>
        /// <returns>iCalendarEvent[]</returns>
        public static List<iCalendarEvent> ConvertHolidayToEvent(ForceDayOfWeekHoliday h)
        {
            // The holiday's own year picks the occurrence dates instead of the current year.
            var ret = ConvertDayOfWeekHolidayToEvent(
                h.Name, h.Month, h.DayOfWeek, h.DayOfWeekInMonth, h.Year);
            if (ret != null)
            {
                for (int i = 0; i < ret.Count; i++)
                {
                    // Capping each yearly rule at 31 December of the holiday's year stops it
                    // recurring after that year. Every event returned by
                    // ConvertDayOfWeekHolidayToEvent has a RecurrenceRule, so this never touches a
                    // null rule.
                    ret[i].RecurrenceRule.Until = new DateTime(h.Year, 12, 31);
                }
            }
            return ret;
        }

        /// <summary>
        /// Converts ForceDayOfWeekWorkday to iCalendarEvent.
        /// </summary>
        /// <param name="h">ForceDayOfWeekWorkday</param>
        /// <returns>iCalendarEvent[]</returns>
        public static List<iCalendarEvent> ConvertHolidayToEvent(ForceDayOfWeekWorkday h)
        {
            var ret = ConvertDayOfWeekHolidayToEvent(
                h.Name, h.Month, h.DayOfWeek, h.DayOfWeekInMonth, h.Year);
            if (ret != null)
            {
                for (int i = 0; i < ret.Count; i++)
                {
                    // Caps each rule at the end of the holiday's year, as the
                    // ForceDayOfWeekHoliday overload does.
                    ret[i].RecurrenceRule.Until = new DateTime(h.Year, 12, 31);
                }
            }
            return ret;

        }

        /// <summary>
        /// Detects ConvertHolidayType from src.
        /// </summary>
        /// <param name="e">iCalendarEvent</param>
        /// <returns>ConvertHolidayType</returns>
        public static ConvertHolidayType DetectHolidayType(iCalendarEvent e)
        {
            // A yearly rule with ByMonth and ByDay gives DayOfWeekHoliday, and any other yearly
            // rule gives Holiday. A non-yearly rule with both gives ForceDayOfWeekHoliday, and
            // anything else gives ForceHoliday. RecurrenceRule, ByMonth and ByDay must all be
            // non-null.
            if (e.RecurrenceRule.Frequency == FrequencyType.Yearly)
            {
                if (e.RecurrenceRule.ByMonth.Count > 0 && e.RecurrenceRule.ByDay.Count > 0)
                {
                    return ConvertHolidayType.DayOfWeekHoliday;
                }
                else
                {
                    return ConvertHolidayType.Holiday;
                }
            }
            else
            {
                if (e.RecurrenceRule.ByMonth.Count > 0 && e.RecurrenceRule.ByDay.Count > 0)
                {
                    return ConvertHolidayType.ForceDayOfWeekHoliday;
                }
                else
                {
                    return ConvertHolidayType.ForceHoliday;
                }
            }
        }

        #endregion

        #region get flag

        /// <summary>
        /// Gets list of month from MonthFlags.
        /// </summary>
        /// <param name="month">GrapeCity.Win.Calendar.MonthFlags</param>
        /// <returns>List of month</returns>
        public static List<int> GetMonths(MonthFlags month)
        {
            // Returns months as the numbers 1 to 12 in ascending order; NotSet gives an empty
            // list.
            var ret = new List<int>();
            if (month == MonthFlags.NotSet)
            {
                return ret;
            }
            // Compares for exact equality with All; a partial set falls through to the checks for
            // each month below.
            if (month == MonthFlags.All)
            {
                for (int i = 1; i <= 12; i++)
                {
                    ret.Add(i);
                }
                return ret;
            }
            #region set value
            // Each month bit is tested on its own, so any mix of months is listed in calendar
            // order.
            if ((month & MonthFlags.January) == MonthFlags.January)
            {
                ret.Add(1);
            }
            if ((month & MonthFlags.February) == MonthFlags.February)
            {
                ret.Add(2);
            }
            if ((month & MonthFlags.March) == MonthFlags.March)
            {
                ret.Add(3);
            }
            if ((month & MonthFlags.April) == MonthFlags.April)
            {
                ret.Add(4);
            }
            if ((month & MonthFlags.May) == MonthFlags.May)
            {
                ret.Add(5);
            }
            if ((month & MonthFlags.June) == MonthFlags.June)
            {
                ret.Add(6);
            }
            if ((month & MonthFlags.July) == MonthFlags.July)
            {
                ret.Add(7);
            }
            if ((month & MonthFlags.August) == MonthFlags.August)
            {
                ret.Add(8);
            }
            if ((month & MonthFlags.September) == MonthFlags.September)
            {
                ret.Add(9);
            }
            if ((month & MonthFlags.October) == MonthFlags.October)
            {
                ret.Add(10);
            }
            if ((month & MonthFlags.November) == MonthFlags.November)
            {
                ret.Add(11);
            }
            if ((month & MonthFlags.December) == MonthFlags.December)
            {
                ret.Add(12);
            }
            #endregion
            return ret;
        }

        /// <summary>
        /// Gets list of iCalendarDay from GrapeCity.Win.Calendar.DayOfWeekFlags.
        /// </summary>
        /// <param name="dayofweek">GrapeCity.Win.Calendar.DayOfWeekFlags</param>
        /// <returns>List of iCalendarDay</returns>
        public static List<iCalendarDay> GetDays(DayOfWeekFlags dayofweek)
        {
            // Both the All branch and the bit checks add days in this order: Monday, Thursday,
            // Wednesday, Tuesday, Friday, Saturday, Sunday.
            var ret = new List<iCalendarDay>();
            if (dayofweek == DayOfWeekFlags.NotSet)
            {
                return ret;
            }
            if (dayofweek == DayOfWeekFlags.All)
            {
                ret.Add(new iCalendarDay(DayOfWeek.Monday));
                ret.Add(new iCalendarDay(DayOfWeek.Thursday));
                ret.Add(new iCalendarDay(DayOfWeek.Wednesday));
                ret.Add(new iCalendarDay(DayOfWeek.Tuesday));
                ret.Add(new iCalendarDay(DayOfWeek.Friday));
                ret.Add(new iCalendarDay(DayOfWeek.Saturday));
                ret.Add(new iCalendarDay(DayOfWeek.Sunday));
                return ret;
            }
            #region set value
            if ((dayofweek & DayOfWeekFlags.Monday) == DayOfWeekFlags.Monday)
            {
                ret.Add(new iCalendarDay(DayOfWeek.Monday));
            }
            if ((dayofweek & DayOfWeekFlags.Thursday) == DayOfWeekFlags.Thursday)
            {
                ret.Add(new iCalendarDay(DayOfWeek.Thursday));
            }
            if ((dayofweek & DayOfWeekFlags.Wednesday) == DayOfWeekFlags.Wednesday)
            {
                ret.Add(new iCalendarDay(DayOfWeek.Wednesday));
            }
            if ((dayofweek & DayOfWeekFlags.Tuesday) == DayOfWeekFlags.Tuesday)
            {
                ret.Add(new iCalendarDay(DayOfWeek.Tuesday));
            }
            if ((dayofweek & DayOfWeekFlags.Friday) == DayOfWeekFlags.Friday)
            {
                ret.Add(new iCalendarDay(DayOfWeek.Friday));
            }
            if ((dayofweek & DayOfWeekFlags.Saturday) == DayOfWeekFlags.Saturday)
            {
                ret.Add(new iCalendarDay(DayOfWeek.Saturday));
            }
            if ((dayofweek & DayOfWeekFlags.Sunday) == DayOfWeekFlags.Sunday)
            {
                ret.Add(new iCalendarDay(DayOfWeek.Sunday));
            }
            #endregion
            return ret;
        }

        /// <summary>
        /// Gets list of DayOfWeek from GrapeCity.Win.Calendar.DayOfWeekFlags.
        /// </summary>
        /// <param name="dayofweek">GrapeCity.Win.Calendar.DayOfWeekFlags</param>
        /// <returns>List of DayOfWeek</returns>
        public static List<DayOfWeek> GetWeekDays(DayOfWeekFlags dayofweek)
        {
            // Uses the same day order as GetDays. ConvertDayOfWeekHolidayToEvent follows it, so it
            // sets the order of the events it produces.
            var ret = new List<DayOfWeek>();
            if (dayofweek == DayOfWeekFlags.NotSet)
            {
                return ret;
            }
            if (dayofweek == DayOfWeekFlags.All)
            {
                ret.Add(DayOfWeek.Monday);
                ret.Add(DayOfWeek.Thursday);
                ret.Add(DayOfWeek.Wednesday);
                ret.Add(DayOfWeek.Tuesday);
                ret.Add(DayOfWeek.Friday);
                ret.Add(DayOfWeek.Saturday);
                ret.Add(DayOfWeek.Sunday);
                return ret;
            }
            #region set value
            if ((dayofweek & DayOfWeekFlags.Monday) == DayOfWeekFlags.Monday)
            {
                ret.Add(DayOfWeek.Monday);
            }
            if ((dayofweek & DayOfWeekFlags.Thursday) == DayOfWeekFlags.Thursday)
            {
                ret.Add(DayOfWeek.Thursday);
            }
            if ((dayofweek & DayOfWeekFlags.Wednesday) == DayOfWeekFlags.Wednesday)
            {
                ret.Add(DayOfWeek.Wednesday);
            }
            if ((dayofweek & DayOfWeekFlags.Tuesday) == DayOfWeekFlags.Tuesday)
            {
                ret.Add(DayOfWeek.Tuesday);
            }
            if ((dayofweek & DayOfWeekFlags.Friday) == DayOfWeekFlags.Friday)
            {
                ret.Add(DayOfWeek.Friday);
            }
            if ((dayofweek & DayOfWeekFlags.Saturday) == DayOfWeekFlags.Saturday)
            {
                ret.Add(DayOfWeek.Saturday);
            }
            if ((dayofweek & DayOfWeekFlags.Sunday) == DayOfWeekFlags.Sunday)
            {
                ret.Add(DayOfWeek.Sunday);
            }
            #endregion
            return ret;
        }

        /// <summary>
        /// Gets list of position from GrapeCity.Win.Calendar.DayOfWeekInMonthFlags.
        /// </summary>
        /// <param name="pos">GrapeCity.Win.Calendar.DayOfWeekInMonthFlags</param>
        public static List<int> GetPositions(DayOfWeekInMonthFlags pos)
        {
            // Positions are 1 to 5, with -1 for Last. NotSet gives an empty list.
            var ret = new List<int>();
            if (pos == DayOfWeekInMonthFlags.NotSet)
            {
                return ret;
            }
            // This is a mask test, so any value holding every bit of All yields exactly 1 through
            // 5, with no -1.
            if ((pos & DayOfWeekInMonthFlags.All) == DayOfWeekInMonthFlags.All)
            {
                for (int i = 1; i <= 5; i++)
                {
                    ret.Add(i);
                }
                return ret;
            }
            #region set value
            if ((pos & DayOfWeekInMonthFlags.Last) == DayOfWeekInMonthFlags.Last)
            {
                ret.Add(-1);
            }
            if ((pos & DayOfWeekInMonthFlags.First) == DayOfWeekInMonthFlags.First)
            {
                ret.Add(1);
            }
            if ((pos & DayOfWeekInMonthFlags.Second) == DayOfWeekInMonthFlags.Second)
            {
                ret.Add(2);
            }
            if ((pos & DayOfWeekInMonthFlags.Third) == DayOfWeekInMonthFlags.Third)
            {
                ret.Add(3);
            }
            if ((pos & DayOfWeekInMonthFlags.Fourth) == DayOfWeekInMonthFlags.Fourth)
            {
                ret.Add(4);
            }
            if ((pos & DayOfWeekInMonthFlags.Fifth) == DayOfWeekInMonthFlags.Fifth)
            {
                ret.Add(5);
            }
            #endregion
            // Sorting puts -1 first, and the next step moves it to the end. For example,
            // Last|First|Third sorts to [-1,1,3] and ends as [1,3,-1].
            ret.Sort();
            if (ret.Count > 0 && ret[0] == -1)
            {
                ret.RemoveAt(0);
                ret.Add(-1);
            }
            return ret;
        }

        /// <summary>
        /// Gets first occurence.
        /// </summary>
        /// <param name="year">Year</param>
        /// <param name="month">Month</param>
        /// <param name="dayofweek">Day of Week</param>
        /// <param name="occurenceIndex">Occurence index</param>
        /// <param name="isok">(Output)Show occurence is exists or not</param>
        /// <returns>First occurence of dayofweek indicated.</returns>
        public static DateTime GetFirstOccurence(int year, int month, DayOfWeek dayofweek, int occurenceIndex, out bool isok)
        {
            // isok starts true and is cleared only when no matching day is found.
            isok = true;
            // DaysInMonth throws for a month outside 1 to 12, so callers must pass a valid month.
            var max = DateTime.DaysInMonth(year, month);
            // An index of -1 scans backward from the month's last day; any other index counts
            // matches forward from day 1.
            if (occurenceIndex == -1)
            {
                //Last x
                for (int i = max; i >= 1; i--)
                {
                    var dt = new DateTime(year, month, i);
                    if (dt.DayOfWeek == dayofweek)
                    {
                        return dt;
                    }
                }
            }
            else
            {
                //?th x
                var n = 0;
                // For example, year 2024, month 5, Friday and index 5 counts the Fridays 3, 10,
                // 17, 24 and 31, and returns May 31.
                for (int i = 1; i <= max; i++)
                {
                    var dt = new DateTime(year, month, i);
                    if (dt.DayOfWeek == dayofweek)
                    {
                        n++;
                        if (n == occurenceIndex)
                        {
                            return dt;
                        }
                    }
                }
            }
            #region not found
            // Reached when the index is 0, below -1, above the number of matching days, or 5 in a
            // month with only four such weekdays. isok is then false and the date is MinValue.
            isok = false;
            return DateTime.MinValue;
            #endregion
        }
        #endregion

        #region private methods

        /// <summary>
        /// Converts DayOfWeekHoliday to iCalendarEvent[].
        /// </summary>
        /// <param name="name">Name of holiday</param>
        /// <param name="months">Months</param>
        /// <param name="weekdays">Day of Week</param>
        /// <param name="dayofweekinmonth">Day of Week in Month</param>
        /// <param name="year">Year</param>
        /// <returns>iCalendarEvent[]</returns>
        private static List<iCalendarEvent> ConvertDayOfWeekHolidayToEvent(string name, MonthFlags months, DayOfWeekFlags weekdays, DayOfWeekInMonthFlags dayofweekinmonth, int? year = null)
        {
            // Any empty flag set gives null rather than an empty list, and the callers pass that
            // null on.
            if (months == MonthFlags.NotSet ||
                weekdays == DayOfWeekFlags.NotSet ||
                dayofweekinmonth == DayOfWeekInMonthFlags.NotSet)
            {
                return null;
            }
            #region make list

            // Produces at most one event per pair of weekday and position. For example,
            // Monday|Friday with First|Last gives up to four events.
            var tlist = new List<iCalendarEvent>();
            var monthList = GetMonths(months);
            // Ascending order makes the search below try the earliest month first.
            monthList.Sort();
            var weeklist = GetWeekDays(weekdays);
            var poslist = GetPositions(dayofweekinmonth);
            for (int i = 0; i < weeklist.Count; i++)
            {
                for (int p = 0; p < poslist.Count; p++)
                {
                    var e = new iCalendarEvent();
                    e.Summary = name;
                    var isok = false;
                    // Start becomes the first month in which the occurrence exists. For a fifth
                    // Friday across February and May 2024, February has only four Fridays, so the
                    // search moves on and picks May 31.
                    foreach (var m in monthList)
                    {
                        // A null year falls back to DateTime.Now.Year, so the start dates depend
                        // on when this runs.
                        var occurence = GetFirstOccurence((year ?? DateTime.Now.Year), m, weeklist[i], poslist[p], out isok);
                        e.Start = occurence;
                        if (isok)
                        {
                            break;
                        }
                    }
                    // When no listed month contains the occurrence, the pair is skipped. The list
                    // can then be shorter than weekdays times positions, or even empty.
                    if (!isok) continue;
                    // Makes a one-day event whose End is exclusive, in line with
                    // SetEventStartAndEnd.
                    e.End = e.Start.AddDays(1);

                    var r = new iCalendarRecurrenceRule();
                    r.Frequency = FrequencyType.Yearly;
                    // Every event built in this call holds the same monthList instance, so
                    // changing one event's ByMonth changes them all.
                    r.ByMonth = monthList;
                    var bp = poslist[p];
                    // Position 5 is written as -1 (last), matching
                    // GetDayOfWeekInMonthFlags(DateTime), which maps a fifth occurrence to Last;
                    // Start, however, was found using position 5.
                    if (bp == 5) bp = -1;
                    r.ByDay = new List<iCalendarDay>(new iCalendarDay[] {
                            new iCalendarDay(weeklist[i], bp)
                    });
                    e.RecurrenceRule = r;
                    tlist.Add(e);
                }
            }
            #endregion
            return tlist;
        }


        /// <summary>
        /// Determines that the date is WholeDay.
        /// </summary>
        /// <param name="dt">Date to check</param>
        /// <returns>Determines that the date is WholeDay</returns>
        private static bool IsWholeDay(DateTime dt)
        {
            // Only hours, minutes and seconds are checked, so a time such as 00:00:00.500 still
            // counts as a whole day, and the date part plays no role.
            return dt.Hour == 0 && dt.Minute == 0 && dt.Second == 0;
        }

        /// <summary>
        /// Gets year from month and day
        /// </summary>
        /// <param name="month">Month</param>
        /// <param name="day">Day</param>
        /// <returns>The latest year in which involved month and day that can be coexisting.</returns>
        private static int GetYear(int month, int day)
        {
            // 29 February exists only in leap years, so the search steps back from the current
            // year to the latest leap year; in 2025 that is 2024. The bound stops the loop at
            // zero.
            if (month == 2 && day == 29)
            {
                var y = DateTime.Now.Year;
                while (!DateTime.IsLeapYear(y))
                {
                    y--;
                    if (y <= 0) break;
                }
                return y;
            }
            return DateTime.Now.Year;
        }

        /// <summary>
        /// Converts from List of int to MonthFlags.
        /// </summary>
        /// <param name="l">List</param>
        /// <returns>Converted MonthFlags</returns>
        private static MonthFlags GetMonthFlags(List<int> l)
        {
            // Combines the flags for every entry; an empty list, or numbers outside 1 to 12, leave
            // the result at NotSet.
            var ret = MonthFlags.NotSet;
            foreach (var i in l)
            {
                ret |= GetMonthFlags(i);
            }
            return ret;
        }

        /// <summary>
        /// Converts int to MonthFlags.
        /// </summary>
        /// <param name="i">int</param>
        /// <returns>Converted MonthFlags</returns>
        private static MonthFlags GetMonthFlags(int i)
        {
            // Any value outside 1 to 12 returns NotSet.
            var m = MonthFlags.NotSet;
            if (i == 1)
            {
                m |= MonthFlags.January;
            }
            else if (i == 2)
            {
                m |= MonthFlags.February;
            }
            else if (i == 3)
            {
                m |= MonthFlags.March;
            }
            else if (i == 4)
            {
                m |= MonthFlags.April;
            }
            else if (i == 5)
            {
                m |= MonthFlags.May;
            }
            else if (i == 6)
            {
                m |= MonthFlags.June;
            }
            else if (i == 7)
            {
                m |= MonthFlags.July;
            }
            else if (i == 8)
            {
                m |= MonthFlags.August;
            }
            else if (i == 9)
            {
                m |= MonthFlags.September;
            }
            else if (i == 10)
            {
                m |= MonthFlags.October;
            }
            else if (i == 11)
            {
                m |= MonthFlags.November;
            }
            else if (i == 12)
            {
                m |= MonthFlags.December;
            }
            return m;
        }

        /// <summary>
        /// Converts from DateTime to DayOfWeekInMonthFlags.
        /// </summary>
        /// <param name="dt">DateTime</param>
        /// <returns>Converted DayOfWeekInMonthFlags</returns>
        private static DayOfWeekInMonthFlags GetDayOfWeekInMonthFlags(DateTime dt)
        {
            // Counts the occurrences of dt's weekday from day 1 up to dt itself, which gives its
            // position in the month.
            int x = 0;
            for (int i = 1; i <= DateTime.DaysInMonth(dt.Year, dt.Month); i++)
            {
                var d = new DateTime(dt.Year, dt.Month, i);
                if (d.DayOfWeek == dt.DayOfWeek)
                {
                    x++;
                    if (d == dt) break;
                }
            }
            // Only a fifth occurrence becomes Last; a fourth occurrence stays Fourth even when it
            // is the final one in the month.
            if (x == 5) x = -1;
            return GetDayOfWeekInMonthFlags(x);
        }

        /// <summary>
        /// Converts from int to DayOfWeekInMonthFlags.
        /// </summary>
        /// <param name="i">int</param>
        /// <returns>Converted DayOfWeekInMonthFlags</returns>
        private static DayOfWeekInMonthFlags GetDayOfWeekInMonthFlags(int i)
        {
            // Positions 1 to 5 and -1 map to their flags; any other value maps to NotSet.
            switch (i)
            {
                case 1:
                    return DayOfWeekInMonthFlags.First;
                case 2:
                    return DayOfWeekInMonthFlags.Second;
                case 3:
                    return DayOfWeekInMonthFlags.Third;
                case 4:
                    return DayOfWeekInMonthFlags.Fourth;
                case 5:
                    return DayOfWeekInMonthFlags.Fifth;
                case -1:
                    return DayOfWeekInMonthFlags.Last;
            }
            return DayOfWeekInMonthFlags.NotSet;
        }

        /// <summary>
        /// Converts from DayOfWeek to DayOfWeekFlags.
        /// </summary>
        /// <param name="d">DayOfWeek</param>
        /// <returns>Converted DayOfWeekFlags</returns>
        private static DayOfWeekFlags GetDayOfWeekFlags(DayOfWeek d)
        {
            // Exactly one flag is set for each DayOfWeek value.
            var ret = DayOfWeekFlags.NotSet;
            if (d == DayOfWeek.Monday)
            {
                ret |= DayOfWeekFlags.Monday;
            }
            else if (d == DayOfWeek.Thursday)
            {
                ret |= DayOfWeekFlags.Thursday;
            }
            else if (d == DayOfWeek.Wednesday)
            {
                ret |= DayOfWeekFlags.Wednesday;
            }
            else if (d == DayOfWeek.Tuesday)
            {
                ret |= DayOfWeekFlags.Tuesday;
            }
            else if (d == DayOfWeek.Friday)
            {
                ret |= DayOfWeekFlags.Friday;
            }
            else if (d == DayOfWeek.Saturday)
            {
                ret |= DayOfWeekFlags.Saturday;
            }
            else if (d == DayOfWeek.Sunday)
            {
                ret |= DayOfWeekFlags.Sunday;
            }
            return ret;
        }

        /// <summary>
        /// Converts from list of iCalendarDay to DayOfWeekFlags and DayOfWeekInMonthFlags.
        /// </summary>
        /// <param name="ldays">List of day</param>
        /// <param name="week">out variable in DayOfWeekFlags</param>
        /// <param name="pos">out variable in DayOfWeekInMonthFlags</param>
        private static void GetDayOfWeekFlags(List<iCalendarDay> ldays, out DayOfWeekFlags week, out DayOfWeekInMonthFlags pos)
        {
            // An empty list leaves both outputs as NotSet.
            week = DayOfWeekFlags.NotSet;
            pos = DayOfWeekInMonthFlags.NotSet;
            foreach (var d in ldays)
            {
                // Weekdays and positions are combined separately, so pairs are lost: MO with 1 and
                // FR with -1 read the same as MO with -1 and FR with 1.
                week = week | GetDayOfWeekFlags(d.DayOfWeek);
                // int.MinValue marks a day with no sequence number, which is read as every
                // position.
                if (d.SequenceNumber == int.MinValue)
                {
                    pos = pos | DayOfWeekInMonthFlags.All;
                }
                else
                {
                    pos = pos | GetDayOfWeekInMonthFlags(d.SequenceNumber);
                }
            }
        }

        #endregion

    }
}
