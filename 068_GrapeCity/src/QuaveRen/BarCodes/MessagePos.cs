namespace GrapeCity.QuaveRen.BarCodes
{
  /// <summary>
  /// Text alignment specified within symbol for linear barcodes.
  /// </summary>
  internal enum MessagePos
  {
#pragma warning disable 1591
    /// <summary>
    /// Default is zero so an unset value keeps the default alignment.
    /// </summary>
    Default = 0,
    Center = 1,
    Left = 2,
    Right = 3,
    Even = 4,
#pragma warning restore 1591
  }
}
