namespace GrapeCity.QuaveRen.BarCodes
{
  /// <summary>
  /// The Micro PDF417 symbol compaction mode enumeration.
  /// </summary>
  public enum MicroPDF417SymbolCompactionMode
  {
    /// <summary>
    /// Automatic.
    /// </summary>
    Auto = 0,
    /// <summary>
    /// Text compaction mode (767 capacity).
    /// </summary>
    TextCompactionMode = 1,
    /// <summary>
    /// Numeric compaction mode (1023 capacity).
    /// </summary>
    NumericCompactionMode = 2,
    /// <summary>
    /// Byte compaction mode (254 characters).
    /// </summary>
    ByteCompactionMode = 3
  }
}
