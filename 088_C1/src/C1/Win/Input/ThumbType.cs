#nullable disable
namespace C1.Win.Input
{
  /// <summary>
  /// Specifies the type of thumbs of the C1RangeSlider.
  /// </summary>
  internal enum ThumbType
  {
    /// <summary>
    /// Sliders are the type of rectangle.
    /// </summary>
    Rectangle,
    /// <summary>
    /// Sliders are the type of round.
    /// </summary>
    Rounded
  }
}
