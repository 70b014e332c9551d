#nullable disable
namespace C1.Win.Input
{
  /// <summary>
  /// Possible behavior of the slider when the user scrolls up/down/right/left.
  /// </summary>
  internal enum RangeSliderScrollBehavior
  {
    /// <summary>
    /// Nothing happens.
    /// </summary>
    None,
    /// <summary>
    /// When user scrolls down/right only the upper bound changes.
    /// when user scrolls up/left only the lower bound changes.
    /// The range is changed by the step.
    /// </summary>
    RangeStep,
    /// <summary>
    /// When user scrolls down/right the lower bound changes.
    /// when user scrolls up/left the upper bound changes.
    /// The range is changed directly to where user pointed.
    /// </summary>
    RangeDirect,
    /// <summary>
    /// When user scrolls down/right thumbs move to the right.
    /// when user scrolls up/left thumbs move to the left.
    /// The range is also changed.
    /// </summary>
    ThumbStep,
    /// <summary>
    /// When user scrolls down/right thumbs move to the right.
    /// when user scrolls up/left thumbs move to the left.
    /// The range is also changed directly to where user pointed.
    /// </summary>
    ThumbDirect
  }
}
