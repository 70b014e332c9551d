#nullable disable
namespace C1.Win.Input
{
  /// <summary>
  /// Selects the behavior of calendar sets/gets, when it switches to or from daylight saving time (DST).
  /// </summary>
  internal enum DaylightTimeAdjustment
  {
    /// <summary>
    /// Calendar or signed format should not adjust GMT offset.
    /// </summary>
    NoAdjustments,
    /// <summary>
    /// Calendar or signed format should set GMT offset forward for the daylight saving time.
    /// </summary>
    AdvanceGMTOffsetForTheDaylightSavingTime,
    /// <summary>
    /// Calendar or signed format should set GMT offset backward for the standard time.
    /// </summary>
    SetGMTOffsetBackForTheStandardTime
  }
}
