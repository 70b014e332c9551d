using System;
using GrapeCity.Win.Value.Date;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // The date editor's fields lay out through gdi32 (not served by Mono); its value model is the date/time entity set
    // the editor builds, with an entity for each field: these tests drive that model as the era and era-year fields do.
    public class DateInputTests
    {
        [Fact]
        public void JapaneseEraAndEraYearFollowTheDate()
        {
            var dates = new DateTimeEntitySet();
            var eraYear = new EraYearEntity(dates);
            var era = new EraEntity(dates);

            dates.Value = new DateTime(2019, 4, 30);
            Assert.Equal("平成", GrapeCity.Win.Views.CalendarHelper.JapaneseCalendar.GetEraInfo(dates.Value.Value).EraName);
            Assert.Equal(31, eraYear.Value);

            dates.Value = new DateTime(2019, 5, 1);
            Assert.Equal("令和", GrapeCity.Win.Views.CalendarHelper.JapaneseCalendar.GetEraInfo(dates.Value.Value).EraName);
            Assert.Equal(1, eraYear.Value);

            // typing an era year moves the date within the era
            eraYear.UpdateValue(5);
            Assert.Equal(new DateTime(2023, 5, 1), dates.Value);

            // before Meiji there is no era: the fields are left empty
            dates.Value = new DateTime(1800, 1, 1);
            Assert.True(dates.IsEmptyEra);
        }

        [Fact]
        public void SpinWithoutWrapStopsAtTheFieldLimit()
        {
            var dates = new DateTimeEntitySet();
            var minute = new MinuteEntity(dates);
            dates.ValidateMode = GrapeCity.Win.Spread.InputMan.CellType.ValidateModeEx.Validate;
            dates.Value = new DateTime(2020, 1, 1, 10, 58, 0);

            minute.PerformValueSpin(5, false);
            Assert.Equal(59, minute.Value);
            minute.PerformValueSpin(5, true);
            Assert.Equal(4, minute.Value);
        }

        [Fact]
        public void MonthNameTakesKeysAfterAKeywordPicksAShorterMonth()
        {
            var month = new GrapeCity.Win.Text.KeyEnumSegment(new[]
            {
                new GrapeCity.Win.Text.KeyEnumSegment.KeyEnumItem("January", 1, "01", "1"),
                new GrapeCity.Win.Text.KeyEnumSegment.KeyEnumItem("September", 9, "09", "9"),
                new GrapeCity.Win.Text.KeyEnumSegment.KeyEnumItem("October", 10, "10"),
            });
            month.RightToLeft = true;
            string text = "September";
            month.SetText(ref text);
            month.Select(9, 9);

            string typed = "1x";
            month.Insert(ref typed);
            Assert.Equal("January", month.Text);
        }
    }
}
