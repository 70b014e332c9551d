namespace GrapeCity.QuaveRen.BarCodes
{
  /// <summary>
  /// Micro PDF417 symbol version enumeration.
  /// </summary>
  public enum MicroPDF417SymbolVersion
  {
    /// <summary>
    /// Column prior Automatic.
    /// </summary>
    ColumnPriorAuto = 0,
    /// <summary>
    /// Row prior Automatic.
    /// </summary>
    RowPriorAuto = 1,
    /// <summary>
    /// Version 1 - 11 x 1.
    /// </summary>
    Version1X11,
    /// <summary>
    /// Version 1 - 14 x 1.
    /// </summary>
    Version1X14,
    /// <summary>
    /// Version 1 - 17 x 1.
    /// </summary>
    Version1X17,
    /// <summary>
    /// Version 1 - 20 x 1.
    /// </summary>
    Version1X20,
    /// <summary>
    /// Version 1 - 24 x 1.
    /// </summary>
    Version1X24,
    /// <summary>
    /// Version 1 - 28 x 1.
    /// </summary>
    Version1X28,
    /// <summary>
    /// Version 2 - 8 x 2.
    /// </summary>
    Version2X8,
    /// <summary>
    /// Version 2 - 11 x 2.
    /// </summary>
    Version2X11,
    /// <summary>
    /// Version 2 - 14 x 2.
    /// </summary>
    Version2X14,
    /// <summary>
    /// Version 2 - 17 x 2.
    /// </summary>
    Version2X17,
    /// <summary>
    /// Version 2 - 20 x 2.
    /// </summary>
    Version2X20,
    /// <summary>
    /// Version 2 - 23 x 2.
    /// </summary>
    Version2X23,
    /// <summary>
    /// Version 2 - 26 x 2.
    /// </summary>
    Version2X26,
    /// <summary>
    /// Version 3 - 6 x 3.
    /// </summary>
    Version3X6,
    /// <summary>
    /// Version 3 - 8 x 3.
    /// </summary>
    Version3X8,
    /// <summary>
    /// Version 3 - 10 x 3.
    /// </summary>
    Version3X10,
    /// <summary>
    /// Version 3 - 12 x 3.
    /// </summary>
    Version3X12,
    /// <summary>
    /// Version 3 - 15 x 3.
    /// </summary>
    Version3X15,
    /// <summary>
    /// Version 3 - 20 x 3.
    /// </summary>
    Version3X20,
    /// <summary>
    /// Version 3 - 26 x 3.
    /// </summary>
    Version3X26,
    /// <summary>
    /// Version 3 - 32 x 3.
    /// </summary>
    Version3X32,
    /// <summary>
    /// Version 3 - 38 x 3.
    /// </summary>
    Version3X38,
    /// <summary>
    /// Version 3 - 44 x 3.
    /// </summary>
    Version3X44,
    /// <summary>
    /// Version 4 - 4 x 4.
    /// </summary>
    Version4X4,
    /// <summary>
    /// Version 4 - 6 x 4.
    /// </summary>
    Version4X6,
    /// <summary>
    /// Version 4 - 8 x 4.
    /// </summary>
    Version4X8,
    /// <summary>
    /// Version 4 - 10 x 4.
    /// </summary>
    Version4X10,
    /// <summary>
    /// Version 4 - 12 x 4.
    /// </summary>
    Version4X12,
    /// <summary>
    /// Version 4 - 15 x 4.
    /// </summary>
    Version4X15,
    /// <summary>
    /// Version 4 - 20 x 4.
    /// </summary>
    Version4X20,
    /// <summary>
    /// Version 4 - 26 x 4.
    /// </summary>
    Version4X26,
    /// <summary>
    /// Version 4 - 32 x 4.
    /// </summary>
    Version4X32,
    /// <summary>
    /// Version 4 - 38 x 4.
    /// </summary>
    Version4X38,
    /// <summary>
    /// Version 4 - 44 x 4.
    /// </summary>
    Version4X44
  }
}
