using GrapeCity.Documents.Imaging.Bitmaps;
using GrapeCity.Documents.Imaging.Localization;
using GrapeCity.Documents.Dithering;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using GrapeCity.Documents.Common.Intrinsics;
using GrapeCity.Documents.Imaging.Advanced;
using GrapeCity.Documents.Media;

namespace GrapeCity.Documents.Imaging
{
  /// <summary>
  /// The base class for image effects applied directly to an image.
  /// </summary>
  public abstract class BaseInplaceEffect
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="BaseInplaceEffect"/> class.
    /// </summary>
    protected BaseInplaceEffect()
    {
    }

    /// <summary>
    /// Gets a value indicating whether the effect supports images with premultiplied alpha.
    /// </summary>
    public virtual bool SupportsPremultiplied => false;

    /// <summary>
    /// Applies the effect to the image.
    /// </summary>
    /// <param name="bitmap">The bitmap to apply the effect to.</param>
    protected abstract internal void Apply(GcBitmap bitmap);

    /// <summary>
    /// Applies the effect to the specified area of the image.
    /// </summary>
    /// <param name="bitmap">The bitmap to apply the effect to.</param>
    /// <param name="x">The x-coordinate of the area to apply the effect to.</param>
    /// <param name="y">The y-coordinate of the area to apply the effect to.</param>
    /// <param name="width">The width of the area to apply the effect to.</param>
    /// <param name="height">The height of the area to apply the effect to.</param>
    protected abstract internal void Apply(GcBitmap bitmap, int x, int y, int width, int height);
  }

  /// <summary>
  /// The Bradley algorithm of adaptive filtering and thresholding, to perform color reduction (converting image to 8bpp).
  /// </summary>
  public class BradleyThresholdingEffect : BaseInplaceEffect
  {
    private readonly int sDivider;
    private readonly int threshold;

    /// <summary>
    /// Creates a new instance of the <see cref="BradleyThresholdingEffect"/> class.
    /// </summary>
    /// <param name="sDivider">The divider of the side vicinity radius, the default is 8.</param>
    /// <param name="t">The threshold percent, should be in 0..100 range, the default is 15%.</param>
    /// <returns>A new instance of the <see cref="BradleyThresholdingEffect"/> class.</returns>
    public static BradleyThresholdingEffect Get(int sDivider = 8, int t = 15)
    {
      return new BradleyThresholdingEffect(sDivider, t);
    }

    private BradleyThresholdingEffect(int sDivider, int t)
    {
      if (sDivider <= 0)
        throw new ArgumentOutOfRangeException(nameof(sDivider));
      if (t <= 0 || t >= 100)
        throw new ArgumentOutOfRangeException(nameof(t));
      this.sDivider = sDivider;
      // Stored as the complement of the percentage; t = 15 gives 85, so a pixel turns black when
      // it is at or below 85% of its local mean.
      this.threshold = 100 - t;
    }

    /// <summary>
    /// Applies the effect to the image.
    /// </summary>
    /// <param name="bitmap">The bitmap to apply the effect to.</param>
    protected override internal unsafe void Apply(GcBitmap bitmap)
    {
      int width = bitmap.PixelWidth;
      // s is the half-side of the local window; a 1600-pixel-wide image with divider 8 gives s =
      // 100.
      var s = width / (this.sDivider * 2);

      // When the image is too narrow for any window, Otsu global thresholding is used instead.
      if (s == 0)
      {
        OtsuThresholdingEffect.GreyCandT(bitmap.Ptr, bitmap.PixelHeight * width);
        return;
      }

      int height = bitmap.PixelHeight;
      AT(bitmap.Ptr, width, height, s, this.threshold);

    }
    /// <summary>
    /// Applies the effect to the specified area of the image.
    /// </summary>
    /// <param name="bitmap">The bitmap to apply the effect to.</param>
    /// <param name="x">The x-coordinate of the area to apply the effect to.</param>
    /// <param name="y">The y-coordinate of the area to apply the effect to.</param>
    /// <param name="width">The width of the area to apply the effect to.</param>
    /// <param name="height">The height of the area to apply the effect to.</param>
    protected override internal unsafe void Apply(GcBitmap bitmap, int x, int y, int width, int height)
    {
      var bmpWidth = bitmap.PixelWidth;
      var s = width / (this.sDivider * 2);

      if (s == 0)
      {
        OtsuThresholdingEffect.GreyCandT(bitmap.Ptr + (y * bmpWidth) + x, width, height, bmpWidth);
        return;
      }

      // When the area is narrower than the bitmap, the strided overload skips the rest of each
      // row.
      if (bmpWidth != width)
      {
        AT(bitmap.Ptr + (y * bmpWidth) + x, width, height, bmpWidth, s, this.threshold);
        return;
      }

      // A full-width area is contiguous in memory, so only the row offset is needed.
      AT(bitmap.Ptr + (y * bmpWidth), width, height, s, this.threshold);
    }

    // Adaptive thresholding using the integral image of the blue channel.
    private static unsafe void AT(uint* img, int width, int height, int s, int t)
    {
      checked
      {
        // The table uses 8 bytes per pixel, and the byte size must fit into an int for
        // AllocHGlobal.
        if ((long)width * height * 8 > int.MaxValue)
          throw new OutOfMemoryException();
      }

      var integralStorage = (long*) Marshal
        .AllocHGlobal(checked(width*height*sizeof(long)));

      uint* p = img;
      long* pi = integralStorage;

      long curb = 0;
      // Only the low byte (blue in BGRA order) feeds the sums. The first row holds running sums
      // along x.
      for (long* q = pi + width; pi < q; pi++)
      {
        curb = (*pi = curb + (*p & 0xff));
        p++;
      }

      for (int j = 1; j<height; j++)
      {
        curb = 0;
        for (long* q = pi + width; pi < q; pi++)
        {
          curb += (*p & 0xff);
          *pi = (*(pi - width) + curb);
          p++;
        }
      }

      for (int j = 0; j<height; j++)
      {
        int y1 = j - s;
        if (y1 < 0)
          y1 = 0;

        int y2 = j + s;
        if (y2 >= height)
          y2 = height - 1;

        // The window is clamped at the image edges, so border pixels are compared against smaller
        // windows.
        var dy = y2 - y1;

        y1 *= width;
        y2 *= width;

        for (int i = 0; i<width; i++)
        {
          int x1 = i - s;
          if (x1 < 0)
            x1 = 0;

          int x2 = i + s;
          if (x2 >= width)
            x2 = width - 1;

          // Box sum by inclusion–exclusion over four corners of the integral table.
          var sum = integralStorage[y2 + x2] - integralStorage[y1 + x2] - integralStorage[y2 + x1] + integralStorage[y1 + x1];

          *img = (((*img & 0xff) * ((x2 - x1) * (dy)) <= sum * t / 100)) ? 0xFF000000 : 0xFFFFFFFF;
          img++;
        }
      }
      // The buffer is freed only on normal completion.
      Marshal.FreeHGlobal(new IntPtr(integralStorage));
    }

    private static unsafe void AT(uint* img, int width, int height, int w, int s, int t)
    {
      checked
      {
        if ((long)width * height * 8 > int.MaxValue)
          throw new OutOfMemoryException();
      }

      var integralStorage = (long*)Marshal
        .AllocHGlobal(checked(width * height * sizeof(long)));

      uint* p = img;
      long* pi = integralStorage;

      long curb = 0;
      for (long* q = pi + width; pi < q; pi++)
      {
        curb = (*pi = curb + (*p & 0xff));
        p++;
      }
      // w becomes the number of pixels to skip at the end of each row (stride minus width).
      p += w -= width;

      for (int j = 1; j < height; j++)
      {
        curb = 0;
        for (long* q = pi + width; pi < q; pi++)
        {
          curb += (*p & 0xff);
          *pi = (*(pi - width) + curb);
          p++;
        }
        p += w;
      }

      for (int j = 0; j < height; j++)
      {
        int y1 = j - s;
        if (y1 < 0)
          y1 = 0;

        int y2 = j + s;
        if (y2 >= height)
          y2 = height - 1;

        var dy = y2 - y1;

        y1 *= width;
        y2 *= width;

        for (int i = 0; i < width; i++)
        {
          int x1 = i - s;
          if (x1 < 0)
            x1 = 0;

          int x2 = i + s;
          if (x2 >= width)
            x2 = width - 1;

          var sum = integralStorage[y2 + x2] - integralStorage[y1 + x2] - integralStorage[y2 + x1] + integralStorage[y1 + x1];

          *img = (((*img & 0xff) * ((x2 - x1) * (dy)) <= sum * t / 100)) ? 0xFF000000 : 0xFFFFFFFF;
          img++;

        }
        img += w;
      }
      Marshal.FreeHGlobal(new IntPtr(integralStorage));
    }
  }

  /// <summary>
  /// Brightness and contrast adjustment effect.
  /// </summary>
  public class BrightnessContrastEffect : BaseInplaceEffect
  {
    private readonly int brightness;
    private readonly float contrastFactor;
    private readonly bool hasContrast;

    private BrightnessContrastEffect(int brightness, int contrast)
    {
      if (brightness < -255)
        brightness = -255;
      else if (brightness > 255)
        brightness = 255;

      this.brightness = brightness;

      if (contrast < -255)
        contrast = -255;
      else if (contrast > 255)
        contrast = 255;

      if (contrast != 0)
      {
        // The standard contrast factor is 259(C+255)/(255(259−C)); C = 128 gives about 1.98, and C
        // = 0 is skipped so the factor stays at 1.
        this.contrastFactor = (contrast + 255) * 259f / (259 - contrast) / 255f;
        this.hasContrast = true;
      }
    }

    /// <summary>
    /// Gets a new instance of the class BrightnessContrastEffect.
    /// </summary>
    /// <param name="brightness">Brightness correction value. Possible values range from -255 to +255 inclusive.</param>
    /// <param name="contrast">Contrast correction value. Possible values range from -255 to +255 inclusive.</param>
    /// <returns>A new instance of the class BrightnessContrastEffect.</returns>
    public static BrightnessContrastEffect Get(int brightness, int contrast)
      => new BrightnessContrastEffect(brightness, contrast);

    /// <summary>
    /// Applies the effect to the image.
    /// </summary>
    /// <param name="bitmap">The bitmap to apply the effect to.</param>
    protected override internal unsafe void Apply(GcBitmap bitmap)
    {
      int n = bitmap.PixelWidth * bitmap.PixelHeight;
      int b = brightness;

      // Only the non-zero parts are applied; when both are zero the bitmap is not touched.
      if (this.hasContrast)
      {
        if (b != 0)
          Dither.Brightness_Contrast(bitmap.Ptr, n, b, contrastFactor);
        else
          Dither.Contrast(bitmap.Ptr, n, contrastFactor);
      }
      else if (b != 0)
        Dither.Brightness(bitmap.Ptr, n, b);
    }

    /// <summary>
    /// Applies the effect to the specified area of the image.
    /// </summary>
    /// <param name="bitmap">The bitmap to apply the effect to.</param>
    /// <param name="x">The x-coordinate of the area to apply the effect to.</param>
    /// <param name="y">The y-coordinate of the area to apply the effect to.</param>
    /// <param name="width">The width of the area to apply the effect to.</param>
    /// <param name="height">The height of the area to apply the effect to.</param>
    protected override internal unsafe void Apply(GcBitmap bitmap, int x, int y, int width, int height)
    {
      var stride = bitmap.PixelWidth;
      int b = brightness;

      if (this.hasContrast)
      {
        if (b != 0)
        {
          // A full-width area is contiguous and is processed in one call; the area x offset is not
          // applied in that case.
          if (stride == width)
            Dither.Brightness_Contrast(bitmap.Ptr + y * width, height * width, b, contrastFactor);
          else
          {
            // Otherwise the area is processed one row at a time, stepping by the bitmap stride.
            uint* c = bitmap.Ptr + y * stride + x;
            int n = 0;

            while (n < height)
            {
              Dither.Brightness_Contrast(c, width, b, contrastFactor);
              c += stride;
              n++;
            }
          }
          return;
        }

        if (stride == width)
          Dither.Contrast(bitmap.Ptr + y * width, height * width, contrastFactor);
        else
        {
          uint* c = bitmap.Ptr + y * stride + x;

          for (int i = 0; i < height; i++)
          {
            Dither.Contrast(c, width, contrastFactor);
            c += stride;
          }
        }
      }
      else if (b != 0)
      {
        if (stride == width)
          Dither.Brightness(bitmap.Ptr + y * width, height * width, b);
        else
        {
          uint* p = bitmap.Ptr + y * stride + x;

          for (int i = 0; i < height; i++)
          {
            Dither.Brightness(p, width, b);
            p += stride;
          }
        }
      }
    }
  }

  /// <summary>
  /// Methods for processing image using color matrix.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class ColorMatrixEffect : BaseInplaceEffect
  {
    private readonly ColorMatrix5x4 matrix;

    /// <summary>
    /// Initializes a new instance of the <see cref="ColorMatrixEffect"/> class using the specified color matrix.
    /// </summary>
    /// <param name="colorMatrix">A <see cref="ColorMatrix5x4"/> object to represent the color matrix used by the effect.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public ColorMatrixEffect(ColorMatrix5x4 colorMatrix)
    {
      matrix = colorMatrix ?? throw new ArgumentNullException(nameof(colorMatrix));
    }

    /// <summary>
    /// Applies the effect to the image.
    /// </summary>
    /// <param name="bitmap">The bitmap to apply the effect to.</param>
    protected override internal unsafe void Apply(GcBitmap bitmap)
    {
      Dither.ApplyMatrix(bitmap.Ptr, matrix, bitmap.PixelWidth * bitmap.PixelHeight);
    }

    /// <summary>
    /// Applies the effect to the specified area of the image.
    /// </summary>
    /// <param name="bitmap">The bitmap to apply the effect to.</param>
    /// <param name="x">The x-coordinate of the area to apply the effect to.</param>
    /// <param name="y">The y-coordinate of the area to apply the effect to.</param>
    /// <param name="width">The width of the area to apply the effect to.</param>
    /// <param name="height">The height of the area to apply the effect to.</param>
    protected override internal unsafe void Apply(GcBitmap bitmap, int x, int y, int width, int height)
    {
      var stride = bitmap.PixelWidth;
      // A full-width region is contiguous, so a single call covers all of its rows.
      if (stride == width)
      {
        Dither.ApplyMatrix(bitmap.Ptr + y * width, matrix, height * width);
        return;
      }

      uint* p = bitmap.Ptr + y * stride + x;
      for (int i = 0; i < height; i++)
      {
        Dither.ApplyMatrix(p, matrix, width);
        p += stride;
      }
    }
  }
}
