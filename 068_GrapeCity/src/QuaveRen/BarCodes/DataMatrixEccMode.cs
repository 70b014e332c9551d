namespace GrapeCity.QuaveRen.BarCodes
{
  /// <summary>
  /// Data Matrix ECC mode enumeration.
  /// </summary>
  public enum DataMatrixEccMode
  {
    /// <summary>
    /// ECC000.
    /// </summary>
    ECC000 = 0,
    /// <summary>
    /// ECC050.
    /// </summary>
    ECC050,
    /// <summary>
    /// ECC080.
    /// </summary>
    ECC080,
    /// <summary>
    /// ECC100.
    /// </summary>
    ECC100,
    /// <summary>
    /// ECC140.
    /// </summary>
    ECC140,
    /// <summary>
    /// ECC200.
    /// </summary>
    ECC200
  }
}
