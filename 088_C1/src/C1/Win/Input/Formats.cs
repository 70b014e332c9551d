#nullable disable
namespace C1.Win.Input
{
  /// <summary>
  /// Specifies whether the formatting string used to format target type.
  /// </summary>
  internal enum FormatTarget
  {
    /// <summary>
    /// Formatting string used for display.
    /// </summary>
    ForDisplay,
    /// <summary>
    /// Formatting string used for edit.
    /// </summary>
    ForEdit
  }

  /// <summary>
  /// Enumerates the standard format types.
  /// </summary>
  internal enum FormatType
  {
    /// <summary>
    /// Represents the common behavior (samely, general format) for the target type.
    /// </summary>
    DefaultFormat,
    /// <summary>
    /// Represents the format type when formatting is defined in the events.
    /// </summary>
    UseEvent,
    /// <summary>
    /// Represents the custom format type.
    /// </summary>
    CustomFormat,
    /// <summary>
    /// Represents the general number (general float) format type.
    /// </summary>
    GeneralNumber,
    /// <summary>
    /// Represents the currency format type.
    /// </summary>
    Currency,
    /// <summary>
    /// Represents the fixed point format type.
    /// </summary>
    FixedPoint,
    /// <summary>
    /// Represents the standard number format type.
    /// </summary>
    StandardNumber,
    /// <summary> 
    /// Represents the percent format type.
    /// </summary>
    Percent,
    /// <summary>
    /// Represents the scientific format type.
    /// </summary>
    Scientific,
    /// <summary>
    /// Represents the round trip format type.
    /// </summary>
    RoundTrip,
    /// <summary>
    /// Represents the integer format type.
    /// </summary>
    Integer,
    /// <summary>
    /// Represents the hexadecimal format type.
    /// </summary>
    Hexadecimal,
    /// <summary>
    /// Represents the yes/no format type.
    /// </summary>
    YesNo,
    /// <summary>
    /// Represents the true/false format type.
    /// </summary>
    TrueFalse,
    /// <summary>
    /// Represents the on/off format type.
    /// </summary>
    OnOff,
    /// <summary>
    /// Represents the general date format type.
    /// </summary>
    GeneralDate,
    /// <summary>
    /// Represents the long date (renders only date) format type.
    /// </summary>
    LongDate,
    /// <summary>
    /// Represents the medium date (renders only date) format type.
    /// </summary>
    MediumDate,
    /// <summary>
    /// Represents the short date (renders only date) format type.
    /// </summary>
    ShortDate,
    /// <summary>
    /// Represents the long time (renders only time) format type.
    /// </summary>
    LongTime,
    /// <summary>
    /// Represents the medium time (renders only time) format type.
    /// </summary>
    MediumTime,
    /// <summary>
    /// Represents the short time (renders only time) format type.
    /// </summary>
    ShortTime,
    /// <summary>
    /// Represents the long date and short time format type.
    /// </summary>
    LongDateShortTime,
    /// <summary>
    /// Represents the long date and long time format type.
    /// </summary>
    LongDateLongTime,
    /// <summary>
    /// Represents the short date and short time format type.
    /// </summary>
    ShortDateShortTime,
    /// <summary>
    /// Represents the short date and long time format type.
    /// </summary>
    ShortDateLongTime,
    /// <summary>
    /// Represents the formats as a month and day.
    /// </summary>
    MonthAndDay,
    /// <summary>
    /// Represents the date and time GMT format type.
    /// </summary>
    DateAndTimeGMT,
    /// <summary>
    /// Represents the sortable date and time format type.
    /// </summary>
    DateTimeSortable,
    /// <summary>
    /// Represents the sortable GMT format type.
    /// </summary>
    GMTSortable,
    /// <summary>
    /// Represents the long date and time GMT format type.
    /// </summary>
    LongDateTimeGMT,
    /// <summary>
    /// Represents the formats as a year and month.
    /// </summary>
    YearAndMonth = 31,
  }
}
