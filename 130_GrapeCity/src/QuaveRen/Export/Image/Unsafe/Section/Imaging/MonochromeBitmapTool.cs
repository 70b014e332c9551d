using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Export.Image.Unsafe.Section.Imaging
{
  /// <summary>
  /// Makes the binary (black and white) frames of the bilevel TIFF schemes.
  /// </summary>
  static class MonochromeBitmapTool
  {
    /// <summary>
    /// Returns a 1 bpp indexed copy of the bitmap, with its size and resolution. A pixel whose
    /// luminance is below the middle grey turns black, the rest white; with dither the rounding
    /// error of each pixel is spread to its neighbours (Floyd-Steinberg), so grey areas become
    /// dot patterns instead of solid black or white.
    /// </summary>
    public static Bitmap RgbBmpTo1BppIndexed(Bitmap source, bool dither)
    {
      if (source == null)
        throw new ArgumentNullException("source");

      int width = source.Width, height = source.Height;
      var rect = new Rectangle(0, 0, width, height);

      var pixels = new int[width * height];
      BitmapData sourceData = source.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
      try
      {
        for (int y = 0; y < height; y++)
          Marshal.Copy(IntPtr.Add(sourceData.Scan0, y * sourceData.Stride), pixels, y * width, width);
      }
      finally
      {
        source.UnlockBits(sourceData);
      }

      // Luminance 0..255 per pixel; transparent parts count as the white paper behind them.
      var luminance = new float[width * height];
      for (int i = 0; i < pixels.Length; i++)
      {
        int argb = pixels[i];
        float a = ((argb >> 24) & 0xFF) / 255f;
        float l = 0.299f * ((argb >> 16) & 0xFF) + 0.587f * ((argb >> 8) & 0xFF) + 0.114f * (argb & 0xFF);
        luminance[i] = l * a + 255f * (1 - a);
      }

      var result = new Bitmap(width, height, PixelFormat.Format1bppIndexed);
      result.SetResolution(source.HorizontalResolution, source.VerticalResolution);
      BitmapData resultData = result.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
      try
      {
        // The default 1 bpp palette is black (0) and white (1); bits run from the high bit.
        var row = new byte[resultData.Stride];
        for (int y = 0; y < height; y++)
        {
          Array.Clear(row, 0, row.Length);
          for (int x = 0; x < width; x++)
          {
            int i = y * width + x;
            float value = luminance[i];
            bool white = value >= 128f;
            if (white)
              row[x >> 3] |= (byte)(0x80 >> (x & 7));
            if (!dither)
              continue;
            float error = value - (white ? 255f : 0f);
            if (x + 1 < width)
              luminance[i + 1] += error * 7 / 16;
            if (y + 1 < height)
            {
              if (x > 0)
                luminance[i + width - 1] += error * 3 / 16;
              luminance[i + width] += error * 5 / 16;
              if (x + 1 < width)
                luminance[i + width + 1] += error / 16;
            }
          }
          Marshal.Copy(row, 0, IntPtr.Add(resultData.Scan0, y * resultData.Stride), row.Length);
        }
      }
      finally
      {
        result.UnlockBits(resultData);
      }
      return result;
    }
  }
}
