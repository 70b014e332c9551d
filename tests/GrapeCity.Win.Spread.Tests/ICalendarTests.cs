using System;
using System.IO;
using GrapeCity.iCalendar;
using GrapeCity.Win.Spread.InputMan.CellType;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 157's iCalendar reader: the calendar's holidays are imported from .ics files (its converter maps them onto
    // the calendar's holiday rules).
    public class ICalendarTests
    {
        private static string WriteIcs(string eventLines)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".ics");
            File.WriteAllText(path, "BEGIN:VCALENDAR\r\nVERSION:2.0\r\nBEGIN:VEVENT\r\nSUMMARY:Coming of Age Day\r\n"
                + "DTSTART;VALUE=DATE:20000110\r\n" + eventLines + "END:VEVENT\r\nEND:VCALENDAR\r\n");
            return path;
        }

        [Fact]
        public void ReadsAYearlyHolidayWithItsRecurrenceRule()
        {
            string path = WriteIcs("RRULE:FREQ=YEARLY;BYMONTH=1;BYDAY=2MO\r\n");
            try
            {
                iCalendarComponent calendar = iCalendarReader.Read(path);
                iCalendarEvent holiday = Assert.Single(calendar.Events);
                Assert.Equal(FrequencyType.Yearly, holiday.RecurrenceRule.Frequency);
                // the second Monday of January
                Assert.True(holiday.RecurrenceRule.IsValidDate(new DateTime(2024, 1, 8)));
                Assert.False(holiday.RecurrenceRule.IsValidDate(new DateTime(2024, 1, 15)));
                Assert.False(holiday.RecurrenceRule.IsValidDate(new DateTime(2024, 2, 12)));

                // imported as a calendar holiday rule: the second Monday of January of every year
                var holidays = new HolidayCollection(new Weekdays());
                holidays.Add(iCalendarConverter.ConvertEventToHolidayBase(holiday));
                object rule;
                Assert.Equal(DayType.Holiday, holidays.GetTypeOfDay(new DateTime(2025, 1, 13), out rule));
                Assert.Equal("Coming of Age Day", ((HolidayBase)rule).Name);
                Assert.Equal(DayType.Normal, holidays.GetTypeOfDay(new DateTime(2025, 1, 6), out rule));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void SavedHolidaysLoadBack()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".ics");
            try
            {
                iCalendarHelper.SaveHolidayToiCalendar(new HolidayBase[] { new Holiday("Foundation; Day", 2, 11) }, path);
                HolidayBase holiday = Assert.Single(iCalendarHelper.LoadHolidayFromiCalendar(path));
                Assert.Equal("Foundation; Day", holiday.Name);
                var holidays = new HolidayCollection(new Weekdays());
                holidays.Add(holiday);
                object rule;
                Assert.Equal(DayType.Holiday, holidays.GetTypeOfDay(new DateTime(2031, 2, 11), out rule));
                Assert.Equal(DayType.Normal, holidays.GetTypeOfDay(new DateTime(2031, 2, 12), out rule));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void RefusesARecurrenceRuleWithoutFrequency()
        {
            string path = WriteIcs("RRULE:BYMONTH=1;BYDAY=2MO\r\n");
            try
            {
                Assert.Throws<ArgumentException>(() => iCalendarReader.Read(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ReadsExceptionDatesOfARecurringEvent()
        {
            string path = WriteIcs("RRULE:FREQ=YEARLY;BYMONTH=1;BYDAY=2MO\r\nEXDATE;VALUE=DATE:20240108,20250113\r\nEXDATE;VALUE=DATE:20260112\r\n");
            try
            {
                iCalendarEvent holiday = Assert.Single(iCalendarReader.Read(path).Events);
                Assert.Equal(new[] { new DateTime(2024, 1, 8), new DateTime(2025, 1, 13), new DateTime(2026, 1, 12) }, holiday.ExceptionDateTimes);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void LastDayOfMonthRuleFollowsTheGregorianMonthUnderANonGregorianCulture()
        {
            string path = WriteIcs("RRULE:FREQ=MONTHLY;BYMONTHDAY=-1\r\n");
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            try
            {
                iCalendarEvent holiday = Assert.Single(iCalendarReader.Read(path).Events);
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("th-TH");
                Assert.True(holiday.RecurrenceRule.IsValidDate(new DateTime(2024, 2, 29)));
                Assert.False(holiday.RecurrenceRule.IsValidDate(new DateTime(2024, 2, 28)));
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                File.Delete(path);
            }
        }
    }
}
