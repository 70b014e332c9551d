namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// Horizontal alignment of cell content. The numbers run from 0 to 7 without gaps, and General is
  /// 0, so it is the default value.
  /// </summary>
  public enum HorizontalAlignment
  {
    General = 0,
    /// <summary>
    ///  every character on the left
    /// </summary>
    Left = 1,
    /// <summary>
    ///  every character in the Center
    /// </summary>
    Center = 2,
    /// <summary>
    ///  every character on the right
    /// </summary>
    Right = 3,
    /// <summary>
    /// Fill, Justify, CenterContinuous and Distributed have no summaries. Their values continue the
    /// sequence after Right.
    /// </summary>
    Fill = 4,
    Justify = 5,
    CenterContinuous = 6,
    Distributed = 7,
  }
}
