namespace GrapeCity.QuaveRen.BarCodes
{
  /// <summary>
  /// Data Matrix ECC200 encoding mode enumeration.
  /// </summary>
  public enum DataMatrixEcc200EncodingMode
  {
    /// <summary>
    /// Automatic.
    /// </summary>
    Auto = -1,
    /// <summary>
    /// ASCII mode.
    /// </summary>
    ASCII,
    /// <summary>
    /// C40 mode.
    /// </summary>
    C40,
    /// <summary>
    /// Text mode.
    /// </summary>
    Text,
    /// <summary>
    /// X12 mode.
    /// </summary>
    X12,
    /// <summary>
    /// EDIFACT mode.
    /// </summary>
    EDIFACT,
    /// <summary>
    /// Base256 mode.
    /// </summary>
    Base256,
  }
}
