#nullable disable
namespace C1.Win.Input
{
  /// <summary>
  /// Enumerates the avaible alignment for the C1UpDown button.
  /// </summary>
  internal enum UpDownButtonAlignment
  {
    /// <summary>
    /// Up button is on top.
    /// Down button is at the bottom.
    /// Displayed on the right side.
    /// </summary>
    Default,
    /// <summary>
    /// Up button is on left, down button is on right.
    /// Displayed at the top.
    /// </summary>
    UpLeftDownRight,
    /// <summary>
    /// Up button is on right, down button is on left.
    /// Displayed at the top.
    /// </summary>
    UpRightDownLeft,
    // Both buttons stacked in the right column (the view places its up/down panel there).
    LeftTopRightBottom,
  }
}
