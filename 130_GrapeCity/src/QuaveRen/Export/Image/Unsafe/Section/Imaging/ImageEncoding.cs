/*
 * Helpers for saving images through GDI+ encoders: finding an encoder by MIME type, building
 * quality, compression and save-flag parameters, and deciding whether an image may carry alpha.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace GrapeCity.QuaveRen.Export.Image.Unsafe.Section.Imaging
{
  class ImageEncoding
  {
    public static ImageCodecInfo GetImageCodecInfo(string mimeType)
    {
      ImageCodecInfo[] codecs = ImageCodecInfo.GetImageEncoders();

      for (int i = 0; i < codecs.Length; i++)
      {
        if (codecs[i].MimeType == mimeType)
          return codecs[i];
      }

      // Null means no installed encoder has an exact, case-sensitive MIME match.
      return null;
    }

    public static EncoderParameter CreateEncoderParamQuality(long qualityValue)
    {
      // Only values from 1 through 100 are accepted, so 0 throws.
      if (qualityValue < 1 || qualityValue > 100)
        throw new ArgumentOutOfRangeException("qualityValue");

      return new EncoderParameter(Encoder.Quality, qualityValue);
    }

    public static EncoderParameter CreateEncoderParamCompression(EncoderValue value)
    {
      // The enum member is passed as its numeric value because the parameter takes a long.
      return new EncoderParameter(Encoder.Compression, (long)value);
    }

    public static EncoderParameter CreateEncoderParamTiffFrame(EncoderValue value)
    {
      return new EncoderParameter(Encoder.SaveFlag, (long)value);
    }

    public static bool ContainsAlpha(System.Drawing.Image image)
    {
      switch (image.PixelFormat)
      {
        case PixelFormat.Undefined:
        case PixelFormat.Indexed:
        case PixelFormat.Gdi:
        case PixelFormat.Format1bppIndexed:
        case PixelFormat.Format4bppIndexed:
        case PixelFormat.Format8bppIndexed:
        case PixelFormat.Format16bppRgb555:
        case PixelFormat.Format16bppRgb565:
        case PixelFormat.Format16bppArgb1555:
        case PixelFormat.Format16bppGrayScale:
        case PixelFormat.Format24bppRgb:
        case PixelFormat.Format32bppArgb:
        case PixelFormat.Format32bppPArgb:
        case PixelFormat.Format64bppArgb:
        case PixelFormat.Format64bppPArgb:
          // These formats report alpha only when the palette's lowest flag bit is set, so
          // 32bppArgb counts as having alpha only when that bit is set.
          return ((image.Palette.Flags & 1) != 0);
      }

      // Formats not listed, such as 32bppRgb, always count as having alpha.
      return true;
    }
  }
}
