namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Specifies the filter type(s) to delete from the collection of filters.
    /// </summary>
    public enum PivotFilterType
    {
        /// <summary>
        /// Captions that begin with the specified value.
        /// </summary>
        CaptionBeginsWith,
        /// <summary>
        /// Captions that fall between the specified values.
        /// </summary>
        CaptionBetween,
        /// <summary>
        /// Captions that contain the specified value.
        /// </summary>
        CaptionContains,
        /// <summary>
        /// Captions that end with the specified value.
        /// </summary>
        CaptionEndsWith,
        /// <summary>
        /// Captions that equal the specified value.
        /// </summary>
        CaptionEqual,
        /// <summary>
        /// Captions that are greater than the specified value.
        /// </summary>
        CaptionGreaterThan,
        /// <summary>
        /// Captions that are greater than or equal to the specified value.
        /// </summary>
        CaptionGreaterThanOrEqual,
        /// <summary>
        /// Captions that are less than the specified value.
        /// </summary>
        CaptionLessThan,
        /// <summary>
        /// Captions that are less than or equal to the specified value.
        /// </summary>
        CaptionLessThanOrEqual,
        /// <summary>
        /// Captions that do not begin with the specified value.
        /// </summary>
        CaptionNotBeginsWith,
        /// <summary>
        /// Captions that do not fall between the specified values.
        /// </summary>
        CaptionNotBetween,
        /// <summary>
        /// Captions that do not contain the specified value.
        /// </summary>
        CaptionNotContains,
        /// <summary>
        /// Captions that do not end with the specified value.
        /// </summary>
        CaptionNotEndsWith,
        /// <summary>
        /// Captions that do not equal the specified value.
        /// </summary>
        CaptionNotEqual,
        /// <summary>
        /// Dates that fall between the specified dates.
        /// </summary>
        DateBetween,
        /// <summary>
        /// Dates that equal the specified date.
        /// </summary>
        DateEqual,
        /// <summary>
        /// Dates that are later than the specified date.
        /// </summary>
        DateNewerThan,
        /// <summary>
        /// Dates that are later than or equal to the specified date.
        /// </summary>
        DateNewerThanOrEqual,
        /// <summary>
        /// Dates that do not fall between the specified dates.
        /// </summary>
        DateNotBetween,
        /// <summary>
        /// Dates that do not equal the specified date.
        /// </summary>
        DateNotEqual,
        /// <summary>
        /// Dates that precede the specified date.
        /// </summary>
        DateOlderThan,
        /// <summary>
        /// Dates that precede or equal the specified date.
        /// </summary>
        DateOlderThanOrEqual,
        /// <summary>
        /// Dates that occurred in the previous month.
        /// </summary>
        LastMonth,
        /// <summary>
        /// Dates that occur in the previous calendar quarter.
        /// </summary>
        LastQuarter,
        /// <summary>
        /// Dates that occurred in the previous week.
        /// </summary>
        LastWeek,
        /// <summary>
        /// Dates that occurred in the previous calendar year.
        /// </summary>
        LastYear,
        /// <summary>
        /// M1 to M12 are twelve consecutive members. They take their values from declaration order,
        /// so inserting a member before or among them shifts them all.
        /// </summary>
        M1,
        /// <summary>
        /// Second of the M1 to M12 run.
        /// </summary>
        M2,
        /// <summary>
        /// Third of the M1 to M12 run.
        /// </summary>
        M3,
        /// <summary>
        /// Fourth of the M1 to M12 run.
        /// </summary>
        M4,
        /// <summary>
        /// Fifth of the M1 to M12 run.
        /// </summary>
        M5,
        /// <summary>
        /// Sixth of the M1 to M12 run.
        /// </summary>
        M6,
        /// <summary>
        /// Seventh of the M1 to M12 run.
        /// </summary>
        M7,
        /// <summary>
        /// Eighth of the M1 to M12 run.
        /// </summary>
        M8,
        /// <summary>
        /// Ninth of the M1 to M12 run.
        /// </summary>
        M9,
        /// <summary>
        /// Tenth of the M1 to M12 run.
        /// </summary>
        M10,
        /// <summary>
        /// Eleventh of the M1 to M12 run.
        /// </summary>
        M11,
        /// <summary>
        /// Last of the M1 to M12 run; NextMonth follows it.
        /// </summary>
        M12,
        /// <summary>
        /// Dates that occur in the next month.
        /// </summary>
        NextMonth,
        /// <summary>
        /// Dates that occur in the next calendar quarter.
        /// </summary>
        NextQuarter,
        /// <summary>
        /// Dates that occur in the next week.
        /// </summary>
        NextWeek,
        /// <summary>
        /// Dates that occur in the next calendar year.
        /// </summary>
        NextYear,
        /// <summary>
        /// Q1 to Q4 are four consecutive members that take their values from declaration order.
        /// </summary>
        Q1,
        /// <summary>
        /// Second of the Q1 to Q4 run.
        /// </summary>
        Q2,
        /// <summary>
        /// Third of the Q1 to Q4 run.
        /// </summary>
        Q3,
        /// <summary>
        /// Last of the Q1 to Q4 run; ThisMonth follows it.
        /// </summary>
        Q4,
        /// <summary>
        /// Dates that occur in the current month.
        /// </summary>
        ThisMonth,
        /// <summary>
        /// Dates that occur in the current calendar quarter.
        /// </summary>
        ThisQuarter,
        /// <summary>
        /// Dates that occur in the current week.
        /// </summary>
        ThisWeek,
        /// <summary>
        /// Dates that occur in the current calendar year.
        /// </summary>
        ThisYear,
        /// <summary>
        /// Date's value is the system's date.
        /// </summary>
        Today,
        /// <summary>
        /// Date's value is the system's next date.
        /// </summary>
        Tomorrow,
        /// <summary>
        /// Values that fall between the specified values.
        /// </summary>
        ValueBetween,
        /// <summary>
        /// Values that equal the specified value.
        /// </summary>
        ValueEqual,
        /// <summary>
        /// Values that are greater than the specified value.
        /// </summary>
        ValueGreaterThan,
        /// <summary>
        /// Values that are greater than or equal to the specified value.
        /// </summary>
        ValueGreaterThanOrEqual,
        /// <summary>
        /// Values that are less than the specified value.
        /// </summary>
        ValueLessThan,
        /// <summary>
        /// Values that are less than or equal to the specified value.
        /// </summary>
        ValueLessThanOrEqual,
        /// <summary>
        /// Values that do not fall between the specified values.
        /// </summary>
        ValueNotBetween,
        /// <summary>
        /// Values that do not equal the specified value.
        /// </summary>
        ValueNotEqual,
        /// <summary>
        /// Dates that occurred during the current year to date.
        /// </summary>
        YearToDate,
        /// <summary>
        /// Date's value is the system's previous date.
        /// </summary>
        Yesterday,
        /// <summary>
        /// Percentage filter.
        /// </summary>
        Percent,
        /// <summary>
        /// Sum filter.
        /// </summary>
        Sum,
        /// <summary>
        /// Count filter.
        /// </summary>
        Count
    }
}
