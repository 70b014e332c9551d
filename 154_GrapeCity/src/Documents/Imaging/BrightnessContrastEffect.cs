/*
 * Adjusts brightness and contrast of a bitmap in place by passing raw pixel pointers to PixelOps
 * routines. The constructor clamps both inputs and computes the contrast multiplier once. Each
 * Apply call then picks the combined, contrast-only or brightness-only routine, so a zero setting
 * costs nothing. The rectangle overload walks the region one row at a time unless the rows span
 * the full bitmap width.
 */
using System.Runtime.CompilerServices;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Imaging
{
  internal class BrightnessContrastEffect : BaseInplaceEffect
  {
    #region ctor
    private BrightnessContrastEffect(int brightness, int contrast)
    {
      // Both values are clamped to -255..255. For contrast, this keeps the divisor 259 - contrast
      // at 4 or more, so it never reaches zero.
      if(brightness < -255)
        brightness = -255;
      else if(brightness > 255) 
        brightness = 255;

      _brightness = brightness;

      if (contrast < -255)
        contrast = -255;
      else if (contrast > 255)
        contrast = 255;

      // Zero contrast leaves _hasFactor false, and no multiplier is applied. Example: contrast 128
      // gives 383 * 259 / 131 / 255 ≈ 2.97; contrast -255 gives 0; contrast 255 gives 129.5.
      if(contrast != 0)
      {
        _factor = (contrast + 255) * 259f / (259 - contrast) / 255f;
        _hasFactor = true;
      }
    }

    public static BrightnessContrastEffect Get(int brightness, int contrast) =>
      new BrightnessContrastEffect(brightness, contrast);

    #endregion ctr

    #region BaseInplaceEffect
    protected internal override unsafe void Apply(GcBitmap bitmap)
    {
      var pixCount = bitmap.PixelWidth * bitmap.PixelHeight;
      var brightness = _brightness;

      // When both settings are zero, neither branch runs and the bitmap is left unchanged.
      if(_hasFactor)
      {
        if(brightness != 0)
          PixelOps.AdjustBrightnessContrast(bitmap.PixelPointer, pixCount, brightness, _factor);
        else
          PixelOps.AdjustContrast(bitmap.PixelPointer, pixCount, _factor);
      }
      else if(brightness != 0)
        PixelOps.AdjustBrightness(bitmap.PixelPointer, pixCount, brightness);
    }
    protected internal override unsafe void Apply(GcBitmap bitmap, int x, int y, int width, int height)
    {
      var dw = bitmap.PixelWidth;
      var brightness = _brightness;

      if (_hasFactor)
      {
        if (brightness != 0)
        {
          var f = _factor;
          // A region as wide as the bitmap covers whole contiguous rows, so one call processes
          // height * width pixels starting at row y.
          if (dw == width)
          {
            PixelOps.AdjustBrightnessContrast(bitmap.PixelPointer + y * width, height * width, brightness, f);
            return;
          }

          // Otherwise each row is processed separately, stepping by the bitmap width dw, so pixels
          // outside the region's columns are untouched.
          var p = bitmap.PixelPointer + y * dw + x;
          for (var i = 0; i < height; i++)
          {
            PixelOps.AdjustBrightnessContrast(p, width, brightness, f);
            p += dw;
          }
        }
        else
        {
          var f = _factor;
          if (dw == width)
          {
            PixelOps.AdjustContrast(bitmap.PixelPointer + y * width, height * width, f);
            return;
          }

          var p = bitmap.PixelPointer + y * dw + x;
          for (var i = 0; i < height; i++)
          {
            PixelOps.AdjustContrast(p, width, f);
            p += dw;
          }
        }
      }
      else if (brightness != 0)
      {

        if (dw == width)
        {
          PixelOps.AdjustBrightness(bitmap.PixelPointer + y * width, height * width, brightness);
          return;
        }

        var p = bitmap.PixelPointer + y * dw + x;
        for (var i = 0; i < height; i++)
        {
          PixelOps.AdjustBrightness(p, width, brightness);
          p += dw;
        }
      }
    }

    #endregion

    #region private
    private readonly int _brightness;
    private readonly float _factor;
    private readonly bool _hasFactor;

    #endregion
  }
}
