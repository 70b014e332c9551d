/*
 * Applies a 5x4 color matrix to bitmap pixels in place through PixelOps.ApplyColorMatrix, over all
 * pixels in one call or over a rectangle. The matrix must be supplied at construction, where null
 * throws ArgumentNullException, and it is reused by every later Apply.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Imaging
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  internal class ColorMatrixEffect : BaseInplaceEffect
  {
    [EditorBrowsable(EditorBrowsableState.Never)]
    public ColorMatrixEffect(ColorMatrix5x4 colorMatrix) =>
      _colorMatrix = colorMatrix ?? throw new ArgumentNullException(nameof(colorMatrix));

    #region BaseInplaceEffect
    protected internal override unsafe void Apply(GcBitmap bitmap) =>
      PixelOps.ApplyColorMatrix(bitmap.PixelPointer, 
        _colorMatrix, bitmap.PixelWidth * bitmap.PixelHeight);

    protected internal override unsafe void Apply(GcBitmap bitmap, int x, int y, int width, int height)
    {
      var dw = bitmap.PixelWidth;
      // Full-width regions are contiguous in memory and take a single call. Narrower ones are
      // processed row by row, stepping the pointer by the bitmap width.
      if (dw == width)
      {
        PixelOps.ApplyColorMatrix(bitmap.PixelPointer + y * width, _colorMatrix, height * width);
        return;
      }


      var p = bitmap.PixelPointer + y * dw + x;
      for (var i = 0; i < height; i++)
      {
        PixelOps.ApplyColorMatrix(p, _colorMatrix, width);
        p += dw;
      }
    }
    #endregion

    #region private
    private readonly ColorMatrix5x4 _colorMatrix;
    #endregion
  }

}
