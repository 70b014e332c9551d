using System;
using GrapeCity.Win.Spread.InputMan.CellType;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // The calendar's month view paints through gdi32 (not served by Mono; its month data makes a gdi32 brush when it is
    // built); the month view asks each holiday style's holiday list what a day is, which these tests drive.
    public class CalendarTests
    {
        private const WeekFlags EveryWeek = WeekFlags.FirstWeek | WeekFlags.SecondWeek | WeekFlags.ThirdWeek
            | WeekFlags.FourthWeek | WeekFlags.FifthWeek | WeekFlags.LastWeek;

        [Fact]
        public void HolidaysOfAMonthAndTheirSubstituteDay()
        {
            // Sundays are holidays; a holiday that falls on one moves to the next working day
            var weekdays = new Weekdays(DayOfWeekHolidayPolicy.Empty, new DayOfWeekHolidayPolicy(EveryWeek, HolidayOverride.NextWorkDay));
            var holidays = new HolidayCollection(weekdays);
            holidays.Add(new Holiday("Constitution Day", 5, 3));
            holidays.Add(new Holiday("Greenery Day", 5, 4));
            holidays.Add(new Holiday("Children's Day", 5, 5));
            holidays.Add(new ForceWorkday("Open Sunday", new DateTime(2024, 5, 12)));

            object rule;
            Assert.Equal(DayType.Holiday, holidays.GetTypeOfDay(new DateTime(2024, 5, 3), out rule));
            Assert.Equal("Constitution Day", ((Holiday)rule).Name);
            // May 5th 2024 is a Sunday: its holiday moves to Monday the 6th
            Assert.Equal(DayType.Holiday, holidays.GetTypeOfDay(new DateTime(2024, 5, 5), out rule));
            Assert.Equal(DayType.OverriddenHoliday, holidays.GetTypeOfDay(new DateTime(2024, 5, 6), out rule));
            Assert.Equal(DayType.Normal, holidays.GetTypeOfDay(new DateTime(2024, 5, 7), out rule));
            Assert.Equal(DayType.DayOfWeekHoliday, holidays.GetTypeOfDay(new DateTime(2024, 5, 19), out rule));
            Assert.Null(rule);
            // a forced working day wins over the Sunday
            Assert.Equal(DayType.ForcedWorkday, holidays.GetTypeOfDay(new DateTime(2024, 5, 12), out rule));
            // the same day in another year is no holiday when it falls on a weekday
            Assert.Equal(DayType.Holiday, holidays.GetTypeOfDay(new DateTime(2023, 5, 5), out rule));
            Assert.Equal(DayType.Normal, holidays.GetTypeOfDay(new DateTime(2023, 5, 8), out rule));

            Assert.Throws<ArgumentException>(() => ((System.Collections.IList)holidays).Add("not a holiday"));
        }

        [Fact]
        public void HolidaysAfterAnEmptyWeekdaysElementAreReadBack()
        {
            // weekdays with nothing set stored as an empty element ahead of the holiday items
            var holidays = new HolidayCollection();
            holidays.Add(new Holiday("Constitution Day", 5, 3));
            holidays.Add(new Holiday("Greenery Day", 5, 4));
            var text = new System.IO.StringWriter();
            using (var w = new System.Xml.XmlTextWriter(text))
                SerializeHelper.Serialize(w, holidays, "Holidays");
            var doc = new System.Xml.XmlDocument();
            doc.LoadXml(text.ToString());
            ((System.Xml.XmlElement)doc.DocumentElement.FirstChild).IsEmpty = true;
            var r = new System.Xml.XmlNodeReader(doc);
            r.Read();

            var loaded = new HolidayCollection();
            SerializeHelper.DeserializeList(r, loaded, "Holidays");
            Assert.Equal(2, loaded.Count);
            Assert.Equal("Greenery Day", ((Holiday)loaded[1]).Name);
        }

        [Fact]
        public void IndexRowsFollowARaisedContentRowCount()
        {
            var grid = new GrapeCity.Win.Spread.InputMan.CellType.Grid();
            grid.Bounds = new System.Drawing.Rectangle(0, 0, 200, 170);
            grid.LeftWidth = 20;
            grid.ContentRows = 5;
            Assert.Equal(170, grid.GetIndexRectangle(5).Bottom);
            grid.ContentRows = 6;
            Assert.Equal(170, grid.GetIndexRectangle(6).Bottom);
        }

        [Fact]
        public void UnsetFirstDayOfWeekFollowsTheCurrentCulture()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                Assert.Equal((int)System.DayOfWeek.Monday, GrapeCity.Win.Views.CalendarHelper.SystemFirstDayOfWeek);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
