namespace GrapeCity.QuaveRen.BarCodes
{
  /// <summary>
  /// Data Matrix ECC000-140 symbol size enumeration.
  /// </summary>
  public enum DataMatrixEcc000_140SymbolSize
  {
    /// <summary>
    /// Automatic.
    /// </summary>
    Auto = -1,
    /// <summary>
    /// 9x9 symbol size.
    /// </summary>
    Square9 = 0,
    /// <summary>
    /// 11x11 symbol size.
    /// </summary>
    Square11,
    /// <summary>
    /// 13x13 symbol size.
    /// </summary>
    Square13,
    /// <summary>
    /// 15x15 symbol size.
    /// </summary>
    Square15,
    /// <summary>
    /// 17x17 symbol size.
    /// </summary>
    Square17,
    /// <summary>
    /// 19x19 symbol size.
    /// </summary>
    Square19,
    /// <summary>
    /// 21x21 symbol size.
    /// </summary>
    Square21,
    /// <summary>
    /// 23x23 symbol size.
    /// </summary>
    Square23,
    /// <summary>
    /// 25x25 symbol size.
    /// </summary>
    Square25,
    /// <summary>
    /// 27x27 symbol size.
    /// </summary>
    Square27,
    /// <summary>
    /// 29x29 symbol size.
    /// </summary>
    Square29,
    /// <summary>
    /// 31x31 symbol size.
    /// </summary>
    Square31,
    /// <summary>
    /// 33x33 symbol size.
    /// </summary>
    Square33,
    /// <summary>
    /// 35x35 symbol size.
    /// </summary>
    Square35,
    /// <summary>
    /// 37x37 symbol size.
    /// </summary>
    Square37,
    /// <summary>
    /// 39x39 symbol size.
    /// </summary>
    Square39,
    /// <summary>
    /// 41x41 symbol size.
    /// </summary>
    Square41,
    /// <summary>
    /// 43x43 symbol size.
    /// </summary>
    Square43,
    /// <summary>
    /// 45x45 symbol size.
    /// </summary>
    Square45,
    /// <summary>
    /// 47x47 symbol size.
    /// </summary>
    Square47,
    /// <summary>
    /// 49x49 symbol size.
    /// </summary>
    Square49
  }
}
