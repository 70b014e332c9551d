namespace GrapeCity.QuaveRen.BarCodes
{
  /// <summary>
  /// Data Matrix ECC200 symbol size enumeration.
  /// </summary>
  public enum DataMatrixEcc200SymbolSize
  {
    /// <summary>
    /// Automatic square.
    /// </summary>
    SquareAuto = -2,
    /// <summary>
    /// Automatic rectangular.
    /// </summary>
    RectangularAuto = -1,
    /// <summary>
    /// 10x10 symbol size.
    /// </summary>
    Square10 = 0,
    /// <summary>
    /// 12x12 symbol size.
    /// </summary>
    Square12,
    /// <summary>
    /// 14x14 symbol size.
    /// </summary>
    Square14,
    /// <summary>
    /// 16x16 symbol size.
    /// </summary>
    Square16,
    /// <summary>
    /// 18x18 symbol size.
    /// </summary>
    Square18,
    /// <summary>
    /// 20x20 symbol size.
    /// </summary>
    Square20,
    /// <summary>
    /// 22x22 symbol size.
    /// </summary>
    Square22,
    /// <summary>
    /// 24x24 symbol size.
    /// </summary>
    Square24,
    /// <summary>
    /// 26x26 symbol size.
    /// </summary>
    Square26,
    /// <summary>
    /// 32x32 symbol size.
    /// </summary>
    Square32,
    /// <summary>
    /// 36x36 symbol size.
    /// </summary>
    Square36,
    /// <summary>
    /// 40x40 symbol size.
    /// </summary>
    Square40,
    /// <summary>
    /// 44x44 symbol size.
    /// </summary>
    Square44,
    /// <summary>
    /// 48x48 symbol size.
    /// </summary>
    Square48,
    /// <summary>
    /// 52x52 symbol size.
    /// </summary>
    Square52,
    /// <summary>
    /// 64x64 symbol size.
    /// </summary>
    Square64,
    /// <summary>
    /// 72x72 symbol size.
    /// </summary>
    Square72,
    /// <summary>
    /// 80x80 symbol size.
    /// </summary>
    Square80,
    /// <summary>
    /// 88x88 symbol size.
    /// </summary>
    Square88,
    /// <summary>
    /// 96x96 symbol size.
    /// </summary>
    Square96,
    /// <summary>
    /// 104x104 symbol size.
    /// </summary>
    Square104,
    /// <summary>
    /// 120x120 symbol size.
    /// </summary>
    Square120,
    /// <summary>
    /// 132x132 symbol size.
    /// </summary>
    Square132,
    /// <summary>
    /// 144x144 symbol size.
    /// </summary>
    Square144,
    /// <summary>
    /// 8x18 symbol size.
    /// </summary>
    Rectangular8x18 = 24,
    /// <summary>
    /// 8x32 symbol size.
    /// </summary>
    Rectangular8x32,
    /// <summary>
    /// 12x26 symbol size.
    /// </summary>
    Rectangular12x26,
    /// <summary>
    /// 12x36 symbol size.
    /// </summary>
    Rectangular12x36,
    /// <summary>
    /// 16x36 symbol size.
    /// </summary>
    Rectangular16x36,
    /// <summary>
    /// 16x48 symbol size.
    /// </summary>
    Rectangular16x48
  }
}
