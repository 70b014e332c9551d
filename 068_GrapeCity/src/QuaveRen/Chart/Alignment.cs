namespace GrapeCity.QuaveRen.Chart
{
  /// <summary>
  /// Alignment positions
  /// </summary>
  public enum Alignment
  {
    /// <summary>
    /// Center the item.
    /// </summary>
    Center = 1,

    /// <summary>
    /// Align the item to the top.
    /// </summary>
    Top = 2,

    /// <summary>
    /// Align the item to the bottom.
    /// </summary>
    Bottom = 3,

    /// <summary>
    /// Align the item to the left.
    /// </summary>
    Left = 4,

    /// <summary>
    /// Align the item to the right.
    /// </summary>
    Right = 5,

    /// <summary>
    /// Align the item to the top-left angle.
    /// </summary>
    TopLeft = 6,

    /// <summary>
    /// Align the item to the top-right angle.
    /// </summary>
    TopRight = 7,

    /// <summary>
    /// Align the item to the bottom-left angle.
    /// </summary>
    BottomLeft = 8,

    /// <summary>
    /// Align the item to the bottom-right angle.
    /// </summary>
    BottomRight = 9
  }
}
