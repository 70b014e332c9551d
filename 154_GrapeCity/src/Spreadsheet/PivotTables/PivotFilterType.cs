namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>
    /// 表示数据透视表的过滤器类型。
    /// </summary>
    public enum PivotFilterType
    {
        /// <summary>
        /// Top count.
        /// </summary>
        TopCount = 0,
        /// <summary>
        /// Bottom count.
        /// </summary>
        BottomCount = 1,
        /// <summary>
        /// Top percent.
        /// </summary>
        TopPercent = 2,
        /// <summary>
        /// Bottom percent.
        /// </summary>
        BottomPercent = 3,
        /// <summary>
        /// Top sum.
        /// </summary>
        TopSum = 4,
        /// <summary>
        /// Bottom sum.
        /// </summary>
        BottomSum = 5,
        /// <summary>
        /// Value equals.
        /// </summary>
        ValueEquals = 6,
        /// <summary>
        /// Value does not equal.
        /// </summary>
        ValueDoesNotEqual = 7,
        /// <summary>
        /// Value is greater than.
        /// </summary>
        ValueIsGreaterThan = 8,
        /// <summary>
        /// Value is greater than or equal to.
        /// </summary>
        ValueIsGreaterThanOrEqualTo = 9,
        /// <summary>
        /// Value is less than.
        /// </summary>
        ValueIsLessThan = 10,
        /// <summary>
        /// Value is less than or equal to.
        /// </summary>
        ValueIsLessThanOrEqualTo = 11,
        /// <summary>
        /// Value is between.
        /// </summary>
        ValueIsBetween = 12,
        /// <summary>
        /// Value is not between.
        /// </summary>
        ValueIsNotBetween = 13,
        /// <summary>
        /// Caption equals.
        /// </summary>
        CaptionEquals = 14,
        /// <summary>
        /// Caption does not equal.
        /// </summary>
        CaptionDoesNotEqual = 15,
        /// <summary>
        /// Caption begins with.
        /// </summary>
        CaptionBeginsWith = 16,
        /// <summary>
        /// Caption does not begin with.
        /// </summary>
        CaptionDoesNotBeginWith = 17,
        /// <summary>
        /// Caption ends with.
        /// </summary>
        CaptionEndsWith = 18,
        /// <summary>
        /// Caption does not end with.
        /// </summary>
        CaptionDoesNotEndWith = 19,
        /// <summary>
        /// Caption contains.
        /// </summary>
        CaptionContains = 20,
        /// <summary>
        /// Caption does not contain.
        /// </summary>
        CaptionDoesNotContain = 21,
        /// <summary>
        /// Caption is greater than.
        /// </summary>
        CaptionIsGreaterThan = 22,
        /// <summary>
        /// Caption is greater than or equal to.
        /// </summary>
        CaptionIsGreaterThanOrEqualTo = 23,
        /// <summary>
        /// Caption is less than.
        /// </summary>
        CaptionIsLessThan = 24,
        /// <summary>
        /// Caption is less than or equal to.
        /// </summary>
        CaptionIsLessThanOrEqualTo = 25,
        /// <summary>
        /// Caption is between.
        /// </summary>
        CaptionIsBetween = 26,
        /// <summary>
        /// Caption is not between.
        /// </summary>
        CaptionIsNotBetween = 27,
        /// <summary>
        /// Specific date.
        /// </summary>
        SpecificDate = 28,
        /// <summary>
        /// Not a specific date.
        /// </summary>
        NotSpecificDate = 29,
        /// <summary>
        /// Before a date.
        /// </summary>
        Before = 30,
        /// <summary>
        /// Before or equal to the date.
        /// </summary>
        BeforeOrEqualTo = 31,
        /// <summary>
        /// After the date.
        /// </summary>
        After = 32,
        /// <summary>
        /// After or equal to the date.
        /// </summary>
        AfterOrEqualTo = 33,
        /// <summary>
        /// Between the dates.
        /// </summary>
        DateBetween = 34,
        /// <summary>
        /// Not between the dates.
        /// </summary>
        DateNotBetween = 35,
        /// <summary>
        /// Tomorrow.
        /// </summary>
        DateTomorrow = 36,
        /// <summary>
        /// Today.
        /// </summary>
        DateToday = 37,
        /// <summary>
        /// Yesterday.
        /// </summary>
        DateYesterday = 38,
        /// <summary>
        /// Next week.
        /// </summary>
        DateNextWeek = 39,
        /// <summary>
        /// This week.
        /// </summary>
        DateThisWeek = 40,
        /// <summary>
        /// Last week.
        /// </summary>
        DateLastWeek = 41,
        /// <summary>
        /// Next month.
        /// </summary>
        DateNextMonth = 42,
        /// <summary>
        /// This month.
        /// </summary>
        DateThisMonth = 43,
        /// <summary>
        /// Last month.
        /// </summary>
        DateLastMonth = 44,
        /// <summary>
        /// Next quarter.
        /// </summary>
        DateNextQuarter = 45,
        /// <summary>
        /// This quarter.
        /// </summary>
        DateThisQuarter = 46,
        /// <summary>
        /// Last quarter.
        /// </summary>
        DateLastQuarter = 47,
        /// <summary>
        /// Next year.
        /// </summary>
        DateNextYear = 48,
        /// <summary>
        /// This year.
        /// </summary>
        DateThisYear = 49,
        /// <summary>
        /// Last year.
        /// </summary>
        DateLastYear = 50,
        /// <summary>
        /// Year to date.
        /// </summary>
        YearToDate = 51,
        /// <summary>
        /// All dates in this quarter (quarter 1).
        /// </summary>
        AllDatesInPeriodQuarter1 = 52,
        /// <summary>
        /// All dates in this quarter (quarter 2).
        /// </summary>
        AllDatesInPeriodQuarter2 = 53,
        /// <summary>
        /// All dates in this quarter (quarter 3).
        /// </summary>
        AllDatesInPeriodQuarter3 = 54,
        /// <summary>
        /// All dates in this quarter (quarter 4).
        /// </summary>
        AllDatesInPeriodQuarter4 = 55,
        /// <summary>
        /// All dates in this month (January).
        /// </summary>
        AllDatesInPeriodJanuary = 56,
        /// <summary>
        /// All dates in this month (February).
        /// </summary>
        AllDatesInPeriodFebruary = 57,
        /// <summary>
        /// All dates in this month (March).
        /// </summary>
        AllDatesInPeriodMarch = 58,
        /// <summary>
        /// All dates in this month (April).
        /// </summary>
        AllDatesInPeriodApril = 59,
        /// <summary>
        /// All dates in this month (May).
        /// </summary>
        AllDatesInPeriodMay = 60,
        /// <summary>
        /// All dates in this month (June).
        /// </summary>
        AllDatesInPeriodJune = 61,
        /// <summary>
        /// All dates in this month (July).
        /// </summary>
        AllDatesInPeriodJuly = 62,
        /// <summary>
        /// All dates in this month (August).
        /// </summary>
        AllDatesInPeriodAugust = 63,
        /// <summary>
        /// All dates in this month (September).
        /// </summary>
        AllDatesInPeriodSeptember = 64,
        /// <summary>
        /// All dates in this month (October).
        /// </summary>
        AllDatesInPeriodOctober = 65,
        /// <summary>
        /// All dates in this month (November).
        /// </summary>
        AllDatesInPeriodNovember = 66,
        /// <summary>
        /// All dates in this month (December).
        /// </summary>
        AllDatesInPeriodDecember = 67
    }
}
