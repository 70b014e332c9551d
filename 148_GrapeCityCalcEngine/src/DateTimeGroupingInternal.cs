using System;

namespace GrapeCity.CalcEngine
{
  /// <summary>
  /// Specifies which elements of a date and time to group by.
  /// </summary>
  [Flags]
  internal enum DateTimeGroupingInternal
  {
    /// <summary>
    /// The date and time are not grouped by any elements.
    /// </summary>
    Unspecified = 0,
    /// <summary>
    /// The date and time are grouped by year.
    /// </summary>
    Year = 1,
    /// <summary>
    /// The date and time are grouped by month.
    /// </summary>
    Month = 2,
    /// <summary>
    /// The date and time are grouped by day.
    /// </summary>
    Day = 4,
    /// <summary>
    /// The date and time are grouped by hour.
    /// </summary>
    Hour = 8,
    /// <summary>
    /// The date and time are grouped by minute.
    /// </summary>
    Minute = 16, // 0x00000010
    /// <summary>
    /// The date and time are grouped by second.
    /// </summary>
    Second = 32, // 0x00000020
    /// <summary>
    /// The date and time are grouped by millisecond.
    /// </summary>
    Millisecond = 64, // 0x00000040
  }
}
