namespace GrapeCity.QuaveRen.BarCodes
{
  /// <summary>
  /// Defines the direction of drawing of glyphs of the barcode.
  /// </summary>
  public enum Direction
  {
    /// <summary>
    /// Left to right.
    /// </summary>
    LeftToRight = 0,
    /// <summary>
    /// Right to left.
    /// </summary>
    RightToLeft,
    /// <summary>
    /// Top to bottom.
    /// </summary>
    TopToBottom,
    /// <summary>
    /// Bottom to top.
    /// </summary>
    BottomToTop,
  }
}
