#nullable enable annotations
using GrapeCity.Documents.Imaging;

namespace GrapeCity.Documents.OpenType
{
  // The frames of the indexed and grayscale bitmaps: their pixels already are palette indexes
  // (a grayscale level is the index into a palette of 256 grays), so they are only copied.
  internal partial class Quantizer
  {
    public unsafe Quantizer(Indexed8bppBitmap bitmap, bool forceTransparent, int dx, int dy, int width, int height)
      : this(ToPalette(bitmap.ColorMap), forceTransparent, width, height)
    {
      int stride = bitmap.PixelWidth;
      byte* dst = this.pixels;
      for (int j = 0; j < height; j++)
      {
        byte* src = bitmap.PixelData + (long)(dy + j) * stride + dx;
        for (int i = 0; i < width; i++)
          *dst++ = src[i];
      }
    }

    public unsafe Quantizer(Indexed4bppBitmap bitmap, bool forceTransparent, int dx, int dy, int width, int height)
      : this(ToPalette(bitmap.ColorMap), forceTransparent, width, height)
    {
      bool lowFirst = bitmap.LowerBitsFirst;
      byte* dst = this.pixels;
      for (int j = 0; j < height; j++)
      {
        byte* row = bitmap.GetRowPointer(dy + j);
        for (int i = dx; i < dx + width; i++)
        {
          int b = row[i >> 1];
          bool low = ((i & 1) == 0) == lowFirst;
          *dst++ = (byte)(low ? b & 0x0f : b >> 4);
        }
      }
    }

    public unsafe Quantizer(GrayscaleBitmap bitmap, bool forceTransparent, int dx, int dy, int width, int height)
      : this(GrayPalette(), forceTransparent, width, height)
    {
      byte* dst = this.pixels;
      for (int j = 0; j < height; j++)
      {
        byte* row = bitmap.GetRowPointer(dy + j) + dx;
        for (int i = 0; i < width; i++)
          *dst++ = row[i];
      }
    }

    private unsafe Quantizer(uint[] palette, bool forceTransparent, int width, int height)
    {
      this.width = width;
      this.height = height;
      this.pixels = (byte*)(void*)System.Runtime.InteropServices.Marshal.AllocHGlobal(checked(width * height));
      this.palette = palette;
      this.paletteCount = palette.Length;
      this.transparentIndex = forceTransparent && palette.Length < 256 ? palette.Length : -1;
    }

    private static uint[] ToPalette(PaletteEntry[] colors)
    {
      var result = new uint[colors.Length];
      for (int i = 0; i < colors.Length; i++)
        result[i] = colors[i].ToArgb();
      return result;
    }

    private static uint[] GrayPalette()
    {
      var result = new uint[256];
      for (uint i = 0; i < 256; i++)
        result[i] = 0xff000000u | (i << 16) | (i << 8) | i;
      return result;
    }
  }
}
