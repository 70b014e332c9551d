namespace GrapeCity.Documents.Barcode
{
  /// <summary>
  /// Identifies the data matrix encoding mode for ECC000-140 symbols.
  /// </summary>
  public enum DataMatrixEccMode
  {
    /// <summary>
    /// For ECC 000.
    /// </summary>
    ECC000,
    /// <summary>
    /// For ECC 050.
    /// </summary>
    ECC050,
    /// <summary>
    /// For ECC 080.
    /// </summary>
    ECC080,
    /// <summary>
    /// For ECC 100.
    /// </summary>
    ECC100,
    /// <summary>
    /// For ECC 140.
    /// </summary>
    ECC140,
    /// <summary>
    /// For ECC 200.
    /// </summary>
    ECC200
  }

  /// <summary>
  /// Controls the sizing method for the barcode.
  /// </summary>
  public enum BarcodeSizeMode
  {
    /// <summary>
    /// The barcode is drawn using narrow bars advanced width.
    /// </summary>
    Normal,
    /// <summary>
    /// The barcode is scaled so that it fits in the specified rectangle.
    /// </summary>
    Scale
  }

  /// <summary>
  /// Specifies the explicit ECC 200 data matrix encoding mode.
  /// </summary>
  public enum DataMatrixEcc200EncodingMode
  {
    /// <summary>
    /// Automatically determine encoding mode.
    /// </summary>
    Auto = -1,
    /// <summary>
    /// ASCII encoding mode.
    /// </summary>
    ASCII = 0,
    /// <summary>
    /// C40 encoding mode.
    /// </summary>
    C40 = 1,
    /// <summary>
    /// Text encoding mode.
    /// </summary>
    Text = 2,
    /// <summary>
    /// ANSI X12 encoding mode.
    /// </summary>
    X12 = 3,
    /// <summary>
    /// EDIFACT encoding mode.
    /// </summary>
    EDIFACT = 4,
    /// <summary>
    /// BASE 256 encoding mode.
    /// </summary>
    Base256 = 5
  }

  /// <summary>
  /// Specifies sizes for ECC 000 - ECC 140 data matrix symbols. 
  /// </summary>
  public enum DataMatrixEcc000_140SymbolSize
  {
    /// <summary>
    /// Automatically choose square symbol size.
    /// </summary>
    Auto = -1,
    /// <summary>
    /// 9x9 symbol.
    /// </summary>
    Square9,
    /// <summary>
    /// 11x11 symbol.
    /// </summary>
    Square11,
    /// <summary>
    /// 13x13 symbol.
    /// </summary>
    Square13,
    /// <summary>
    /// 15x15 symbol.
    /// </summary>
    Square15,
    /// <summary>
    /// 17x17 symbol.
    /// </summary>
    Square17,
    /// <summary>
    /// 19x19 symbol.
    /// </summary>
    Square19,
    /// <summary>
    /// 21x21 symbol.
    /// </summary>
    Square21,
    /// <summary>
    /// 23x23 symbol.
    /// </summary>
    Square23,
    /// <summary>
    /// 25x25 symbol.
    /// </summary>
    Square25,
    /// <summary>
    /// 27x27 symbol.
    /// </summary>
    Square27,
    /// <summary>
    /// 29x29 symbol.
    /// </summary>
    Square29,
    /// <summary>
    /// 31x31 symbol.
    /// </summary>
    Square31,
    /// <summary>
    /// 33x33 symbol.
    /// </summary>
    Square33,
    /// <summary>
    /// 35x35 symbol.
    /// </summary>
    Square35,
    /// <summary>
    /// 37x37 symbol.
    /// </summary>
    Square37,
    /// <summary>
    /// 39x39 symbol.
    /// </summary>
    Square39,
    /// <summary>
    /// 41x41 symbol.
    /// </summary>
    Square41,
    /// <summary>
    /// 43x43 symbol.
    /// </summary>
    Square43,
    /// <summary>
    /// 45x45 symbol.
    /// </summary>
    Square45,
    /// <summary>
    /// 47x47 symbol.
    /// </summary>
    Square47,
    /// <summary>
    /// 49x49 symbol.
    /// </summary>
    Square49
  }

  /// <summary>
  /// Specifies symbol sizes for ECC 200 data matrix symbols.
  /// </summary>
  public enum DataMatrixEcc200SymbolSize
  {
    /// <summary>
    /// Automatically choose a square symbol size.
    /// </summary>
    SquareAuto = -2,
    /// <summary>
    /// Automatically choose a rectangular symbol size.
    /// </summary>
    RectangularAuto = -1,
    /// <summary>
    /// 10x10 symbol.
    /// </summary>
    Square10 = 0,
    /// <summary>
    /// 12x12 symbol.
    /// </summary>
    Square12 = 1,
    /// <summary>
    /// 14x14 symbol.
    /// </summary>
    Square14 = 2,
    /// <summary>
    /// 16x16 symbol.
    /// </summary>
    Square16 = 3,
    /// <summary>
    /// 18x18 symbol.
    /// </summary>
    Square18 = 4,
    /// <summary>
    /// 20x20 symbol.
    /// </summary>
    Square20 = 5,
    /// <summary>
    /// 22x22 symbol.
    /// </summary>
    Square22 = 6,
    /// <summary>
    /// 24x24 symbol.
    /// </summary>
    Square24 = 7,
    /// <summary>
    /// 26x26 symbol.
    /// </summary>
    Square26 = 8,
    /// <summary>
    /// 32x32 symbol.
    /// </summary>
    Square32 = 9,
    /// <summary>
    /// 36x36 symbol.
    /// </summary>
    Square36 = 10,
    /// <summary>
    /// 40x40 symbol.
    /// </summary>
    Square40 = 11,
    /// <summary>
    /// 44x44 symbol.
    /// </summary>
    Square44 = 12,
    /// <summary>
    /// 48x48 symbol.
    /// </summary>
    Square48 = 13,
    /// <summary>
    /// 52x52 symbol.
    /// </summary>
    Square52 = 14,
    /// <summary>
    /// 64x64 symbol.
    /// </summary>
    Square64 = 15,
    /// <summary>
    /// 72x72 symbol.
    /// </summary>
    Square72 = 16,
    /// <summary>
    /// 80x80 symbol.
    /// </summary>
    Square80 = 17,
    /// <summary>
    /// 88x88 symbol.
    /// </summary>
    Square88 = 18,
    /// <summary>
    /// 96x96 symbol.
    /// </summary>
    Square96 = 19,
    /// <summary>
    /// 104x104 symbol.
    /// </summary>
    Square104 = 20,
    /// <summary>
    /// 120x120 symbol.
    /// </summary>
    Square120 = 21,
    /// <summary>
    /// 132x132 symbol.
    /// </summary>
    Square132 = 22,
    /// <summary>
    /// 144x144 symbol.
    /// </summary>
    Square144 = 23,
    /// <summary>
    /// 8x18 symbol.
    /// </summary>
    Rectangular8x18 = 24,
    /// <summary>
    /// 8x32 symbol.
    /// </summary>
    Rectangular8x32 = 25,
    /// <summary>
    /// 12x26 symbol.
    /// </summary>
    Rectangular12x26 = 26,
    /// <summary>
    /// 12x36 symbol.
    /// </summary>
    Rectangular12x36 = 27,
    /// <summary>
    /// 16x36 symbol.
    /// </summary>
    Rectangular16x36 = 28,
    /// <summary>
    /// 16x48 symbol.
    /// </summary>
    Rectangular16x48 = 29
  }

  /// <summary>
  /// Denotes the PDF417 type to create.
  /// </summary>
  public enum PDF417Type
  {
    /// <summary>
    /// Normal PDF417.
    /// </summary>
    Normal,

    /// <summary>
    /// Simple PDF417.
    /// </summary>
    Simple
  }
  /// <summary>
  /// Specifies the mask pattern used for a QR Code.
  /// </summary>
  public enum QRCodeMask
  {
    Auto = -1,
    Mask000 = 0,
    Mask001 = 1,
    Mask010 = 2,
    Mask011 = 3,
    Mask100 = 4,
    Mask101 = 5,
    Mask110 = 6,
    Mask111 = 7
  }

  /// <summary>
  /// Specifies the mask pattern used for a Micro QR Code.
  /// </summary>
  public enum MicroQRCodeMask
  {
    /// <summary>
    /// Auto.
    /// </summary>
    Auto = -1,
    /// <summary>
    /// Mask00.
    /// </summary>
    Mask00 = 0,
    /// <summary>
    /// Mask01.
    /// </summary>
    Mask01 = 1,
    /// <summary>
    /// Mask10.
    /// </summary>
    Mask10 = 2,
    /// <summary>
    /// Mask11.
    /// </summary>
    Mask11 = 3
  }

  /// <summary>
  /// Specifies Micro QR code symbol versions.
  /// </summary>
  public enum MicroQRVersion
  {
    /// <summary>
    /// Automatic.
    /// </summary>
    Auto = -1,
    /// <summary>
    /// Model 1.
    /// </summary>
    M1 = 1,
    /// <summary>
    /// Model 2.
    /// </summary>
    M2 = 2,
    /// <summary>
    /// Model 3.
    /// </summary>
    M3 = 3,
    /// <summary>
    /// Model 4.
    /// </summary>
    M4 = 4,
  }

  /// <summary>
  /// Specifies the error correction level of a Micro QR Code.
  /// </summary>
  public enum MicroQRCodeErrorLevel
  {
    /// <summary>
    /// None.
    /// </summary>
    None = -1,
    /// <summary>
    /// L - 7% of codewords can be restored.
    /// </summary>
    L = 1,
    /// <summary>
    /// M - 15% of codewords can be restored.
    /// </summary>
    M = 0,
    /// <summary>
    /// Q - 25% of codewords can be restored.
    /// </summary>
    Q = 3
  }

  /// <summary>
  /// Specifies the Maxicode mode.
  /// </summary>
  public enum MaxiCodeMode
  {
    /// <summary>
    /// MaxiCode Mode 2. Encodes a numeric postal code plus a three-digit country code and a three-digit service code.
    /// </summary>
    Mode2 = 2,
    /// <summary>
    /// MaxiCode Mode 3. Encodes an alphanumeric (Latin) postal code plus a three-digit country code and a three-digit service code.
    /// </summary>
    Mode3 = 3,
    /// <summary>
    /// MaxiCode Mode 4. Encodes uses standard Code Set A and contains 93 data codewords.
    /// </summary>
    Mode4 = 4,
    /// <summary>
    /// MaxiCode Mode 5. Includes enhanced error correction protection, using Reed-Solomon error length of 40 codewords.
    /// </summary>
    Mode5 = 5,
    /// <summary>
    /// MaxiCode Mode 6. Intended for reader programming.
    /// </summary>
    Mode6 = 6
  }

  /// <summary>
  /// Specifies the QR Code quality levels.
  /// </summary>
  public enum QRCodeErrorLevel
  {
    /// <summary>
    /// L - 7% of codewords can be restored. The lowest quality level.
    /// </summary>
    Low,
    /// <summary>
    /// M - 15% of codewords can be restored.
    /// </summary>
    Medium,
    /// <summary>
    /// Q - 25% of codewords can be restored.
    /// </summary>
    Quality,
    /// <summary>
    /// H - 30% of codewords can be restored. The highest quality level.
    /// </summary>
    High
  }

  /// <summary>
  /// Specifies the MicroPDF417 symbol version.
  /// </summary>
  public enum MicroPDF417SymbolVersion
  {
    /// <summary>
    /// Column prior encoding selection. Default value.
    /// </summary>
    ColumnPriorAuto,
    /// <summary>
    /// Row prior encoding selection.
    /// </summary>
    RowPriorAuto,
    /// <summary>
    /// Version 1x11.
    /// </summary>
    Version1X11,
    /// <summary>
    /// Version 1x14.
    /// </summary>
    Version1X14,
    /// <summary>
    /// Version 1x17.
    /// </summary>
    Version1X17,
    /// <summary>
    /// Version 1x20.
    /// </summary>
    Version1X20,
    /// <summary>
    /// Version 1x24.
    /// </summary>
    Version1X24,
    /// <summary>
    /// Version 1x28.
    /// </summary>
    Version1X28,
    /// <summary>
    /// Version 2x8.
    /// </summary>
    Version2X8,
    /// <summary>
    /// Version 2x11
    /// </summary>
    Version2X11,
    /// <summary>
    /// Version 2x14.
    /// </summary>
    Version2X14,
    /// <summary>
    /// Version 2x17.
    /// </summary>
    Version2X17,
    /// <summary>
    /// Version 2x20.
    /// </summary>
    Version2X20,
    /// <summary>
    /// Version 2x23.
    /// </summary>
    Version2X23,
    /// <summary>
    /// Version 2x26.
    /// </summary>
    Version2X26,
    /// <summary>
    /// Version 3x6.
    /// </summary>
    Version3X6,
    /// <summary>
    /// Version 3x8.
    /// </summary>
    Version3X8,
    /// <summary>
    /// Version 3x10.
    /// </summary>
    Version3X10,
    /// <summary>
    /// Version 3x12.
    /// </summary>
    Version3X12,
    /// <summary>
    /// Version 3x15.
    /// </summary>
    Version3X15,
    /// <summary>
    /// Version 3x20.
    /// </summary>
    Version3X20,
    /// <summary>
    /// Version 3x26.
    /// </summary>
    Version3X26,
    /// <summary>
    /// Version 3x32.
    /// </summary>
    Version3X32,
    /// <summary>
    /// Version 3x38.
    /// </summary>
    Version3X38,
    /// <summary>
    /// Version 3x44.
    /// </summary>
    Version3X44,
    /// <summary>
    /// Version 4x4.
    /// </summary>
    Version4X4,
    /// <summary>
    /// Version 4x6.
    /// </summary>
    Version4X6,
    /// <summary>
    /// Version 4x8.
    /// </summary>
    Version4X8,
    /// <summary>
    /// Version 4x10.
    /// </summary>
    Version4X10,
    /// <summary>
    /// Version 4x12.
    /// </summary>
    Version4X12,
    /// <summary>
    /// Version 4x15.
    /// </summary>
    Version4X15,
    /// <summary>
    /// Version 4x20.
    /// </summary>
    Version4X20,
    /// <summary>
    /// Version 4x26.
    /// </summary>
    Version4X26,
    /// <summary>
    /// Version 4x32.
    /// </summary>
    Version4X32,
    /// <summary>
    /// Version 4x38.
    /// </summary>
    Version4X38,
    /// <summary>
    /// Version 4x44.
    /// </summary>
    Version4X44
  }

  /// <summary>
  /// Specifies the MicrPDF417 symbol encoding compaction method.
  /// </summary>
  public enum MicroPDF417SymbolCompactionMode
  {
    /// <summary>
    /// Default automatic compaction.
    /// </summary>
    Auto,
    /// <summary>
    /// Text compaction.
    /// </summary>
    TextCompactionMode,
    /// <summary>
    /// Numeric compaction.
    /// </summary>
    NumericCompactionMode,
    /// <summary>
    /// Byte compaction.
    /// </summary>
    ByteCompactionMode
  }

  /// <summary>
  /// Specifies the QR Code model.
  /// </summary>
  public enum QRCodeModel
  {
    /// <summary>
    /// QR Code model 1.
    /// </summary>
    Model1 = 1,
    /// <summary>
    /// QR Code model 2.
    /// </summary>
    Model2 = 2
  }
}
