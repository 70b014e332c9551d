/*
 * Declares plain enums naming WIC imaging options: interpolation, dithering, palettes, rotation
 * and flips, pixel formats, container formats, and TIFF and PNG encoder settings. They carry no
 * behavior of their own. Where two names share a value, the two compare equal and cannot be told
 * apart at runtime.
 */
using System;

namespace GrapeCity.Documents.Imaging.Windows
{
  #region WicInterpolationMode

  public enum WicInterpolationMode
  {
    NearestNeighbor = 0,
    Linear = 1,
    Cubic = 2,
    Fant = 3,
    HighQualityCubic = 4,
  }

  #endregion

  #region WicDitherType

  public enum WicDitherType
  {
    /// <summary>
    /// None and Solid both equal 0, so ToString or a debugger may show either name for the same
    /// value.
    /// </summary>
    None = 0,

    Solid = 0,
    Ordered4x4 = 1,
    Ordered8x8 = 2,
    Ordered16x16 = 3,
    Spiral4x4 = 4,
    Spiral8x8 = 5,
    DualSpiral4x4 = 6,
    DualSpiral8x8 = 7,
    ErrorDiffusion = 8,
  }

  #endregion

  #region WicPaletteType

  public enum WicPaletteType
  {
    /// <summary>
    /// Custom is 0, so a default-initialized field selects it.
    /// </summary>
    Custom = 0,
    MedianCut = 1,
    FixedBW = 2,
    FixedHalftone8 = 3,
    FixedHalftone27 = 4,
    FixedHalftone64 = 5,
    FixedHalftone125 = 6,
    /// <summary>
    /// FixedHalftone216 and FixedWebPalette both equal 7, so printing or parsing one may produce
    /// the other name.
    /// </summary>
    FixedHalftone216 = 7,

    /// <summary>
    /// 216
    /// </summary>
    FixedWebPalette = 7,

    FixedHalftone252 = 8,

    FixedHalftone256 = 9,

    FixedGray4 = 10,
    FixedGray16 = 11,
    FixedGray256 = 12,
  }

  #endregion

  /// <summary>
  /// The rotations use the low two bits as a count from 0 to 3 and are not independent flags, while
  /// the flips are separate bits. One rotation may be OR-ed with either or both flips, for example
  /// Rotate90 | FlipVertical = 17, but Rotate90 | Rotate180 simply equals Rotate270.
  /// </summary>
  [Flags]
  public enum WicTransformOptions
  {
    Rotate0 = 0,
    Rotate90 = 1,
    Rotate180 = 2,
    Rotate270 = 3,
    FlipHorizontal = 8,
    FlipVertical = 16,
  }

  #region WicPixelFormat

  /// <summary>
  /// Values run densely from Unknown = 0 to 84 in this enum's own numbering, so a
  /// default-initialized field is Unknown.
  /// </summary>
  public enum WicPixelFormat
  {
    Unknown = 0,
    FormatBlackWhite = 1,
    Format1bppIndexed = 2,
    Format2bppGray = 3,
    Format2bppIndexed = 4,
    Format4bppGray = 5,
    Format4bppIndexed = 6,
    Format8bppAlpha = 7,
    Format8bppCb = 8,
    Format8bppCr = 9,
    Format8bppGray = 10,
    Format8bppIndexed = 11,
    Format8bppY = 12,
    Format16bppBGR555 = 13,
    Format16bppBGR565 = 14,
    Format16bppBGRA5551 = 15,
    Format16bppCbCr = 16,
    Format16bppGray = 17,
    Format16bppGrayFixedPoint = 18,
    Format16bppGrayHalf = 19,
    Format24bpp3Channels = 20,
    Format24bppBGR = 21,
    Format24bppRGB = 22,
    Format32bpp3ChannelsAlpha = 23,
    Format32bpp4Channels = 24,
    Format32bppBGR = 25,
    Format32bppBGR101010 = 26,
    Format32bppBGRA = 27,
    Format32bppCMYK = 28,
    Format32bppGrayFixedPoint = 29,
    Format32bppGrayFloat = 30,
    Format32bppPBGRA = 31,
    Format32bppPRGBA = 32,
    Format32bppRGB = 33,
    Format32bppRGBA = 34,
    Format32bppRGBA1010102 = 35,
    Format32bppRGBA1010102XR = 36,
    Format32bppRGBE = 37,
    Format40bpp4ChannelsAlpha = 38,
    Format40bpp5Channels = 39,
    Format40bppCMYKAlpha = 40,
    Format48bpp3Channels = 41,
    Format48bpp5ChannelsAlpha = 42,
    Format48bpp6Channels = 43,
    Format48bppBGR = 44,
    Format48bppBGRFixedPoint = 45,
    Format48bppRGB = 46,
    Format48bppRGBFixedPoint = 47,
    Format48bppRGBHalf = 48,
    Format56bpp6ChannelsAlpha = 49,
    Format56bpp7Channels = 50,
    Format64bpp3ChannelsAlpha = 51,
    Format64bpp4Channels = 52,
    Format64bpp7ChannelsAlpha = 53,
    Format64bpp8Channels = 54,
    Format64bppBGRA = 55,
    Format64bppBGRAFixedPoint = 56,
    Format64bppCMYK = 57,
    Format64bppPBGRA = 58,
    Format64bppPRGBA = 59,
    Format64bppPRGBAHalf = 60,
    Format64bppRGB = 61,
    Format64bppRGBA = 62,
    Format64bppRGBAFixedPoint = 63,
    Format64bppRGBAHalf = 64,
    Format64bppRGBFixedPoint = 65,
    Format64bppRGBHalf = 66,
    Format72bpp8ChannelsAlpha = 67,
    Format80bpp4ChannelsAlpha = 68,
    Format80bpp5Channels = 69,
    Format80bppCMYKAlpha = 70,
    Format96bpp5ChannelsAlpha = 71,
    Format96bpp6Channels = 72,
    Format96bppRGBFixedPoint = 73,
    Format96bppRGBFloat = 74,
    Format112bpp6ChannelsAlpha = 75,
    Format112bpp7Channels = 76,
    Format128bpp7ChannelsAlpha = 77,
    Format128bpp8Channels = 78,
    Format128bppPRGBAFloat = 79,
    Format128bppRGBAFixedPoint = 80,
    Format128bppRGBAFloat = 81,
    Format128bppRGBFixedPoint = 82,
    Format128bppRGBFloat = 83,
    Format144bpp8ChannelsAlpha = 84,
  }
  #endregion

  /// <summary>
  /// Unknown = 0 is what a default-initialized field holds.
  /// </summary>
  public enum WicContainerFormat
  {
    Unknown = 0,

    Bmp = 1,
    Gif = 2,
    Ico = 3,
    Jpeg = 4,
    JpegXR = 5,
    Png = 6,
    Tiff = 7,
  }


  /// <summary>
  /// DontCare (0) is the default value and is distinct from None (1), so an unset value never
  /// equals an explicit None.
  /// </summary>
  public enum WicTiffCompression
  {
    DontCare = 0,
    None = 1,
    CCITT3 = 2,
    CCITT4 = 3,
    LZW = 4,
    RLE = 5,
    ZIP = 6,
    LZWHDifferencing = 7,
  }

  /// <summary>
  /// Unspecified (0) is the default value and is separate from None (1), so an unset value can be
  /// told apart from an explicit choice of None.
  /// </summary>
  public enum WicPngFilter
  {
    Unspecified = 0,
    None = 1,
    Sub = 2,
    Up = 3,
    Average = 4,
    Paeth = 5,
    Adaptive = 6,
  }
}
