using System;
using System.Drawing;
using System.Numerics;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.Barcode
{
  /// <summary>
  /// Drawing and measuring of IxmeZo objects on GcGraphics surfaces.
  /// </summary>
  public static class EldeRaBarcodeExtension
  {
    /// <summary>
    /// Draws a barcode.
    /// </summary>
    /// <param name="g">The Graphics object to which to draw.</param>
    /// <param name="barcode">The barcode.</param>
    /// <param name="bounds">The bounds.</param>
    /// <exception cref="System.ArgumentException">
    /// An invalid property value is set.
    /// --or--
    /// The drawing area is too small.
    /// </exception>
    public static void DrawBarcode(this Drawing.GcGraphics g, IxmeZo barcode, RectangleF bounds)
    {
      barcode.ValidateOptions();

      // define layout

      var drawer = barcode.GetRenderer(g);

      var oldTransform = g.Transform;

      try
      {
        // An exact match with the last measured scaled size reuses the unscaled size. Otherwise
        // the bounds are divided by the scale, because the transform below multiplies them again.
        var size = SizeF.Empty;

        if (barcode.ScaledSize.Width == bounds.Size.Width)
          size.Width = barcode.UnscaledSize.Width;
        else
          size.Width = bounds.Width / barcode.ScaleFactor;

        if (barcode.ScaledSize.Height == bounds.Size.Height)
          size.Height = barcode.UnscaledSize.Height;
        else
          size.Height = bounds.Height / barcode.ScaleFactor;

        RectangleF rect = new RectangleF(bounds.Location, size);

        var options = barcode.Options;
        var quietZone = options.QuietZone;

        // In vertical directions the quiet zone is rotated with the bars, so Top and Bottom pad
        // the width and Left and Right pad the height.
        if (options.IsVerticalDirection)
        {
          if (options.BarCodeDirection == BarCodeDirection.TopToBottom)
          {
            rect.Y += quietZone.Left;
            rect.X += quietZone.Bottom;
          }
          else
          {
            rect.X += quietZone.Top;
            rect.Y += quietZone.Right;
          }

          rect.Width -= quietZone.Top + quietZone.Bottom;
          rect.Height -= quietZone.Left + quietZone.Right;
        }
        else
        {
          if (options.BarCodeDirection == BarCodeDirection.LeftToRight)
          {
            rect.X += quietZone.Left;
            rect.Y += quietZone.Top;
          }
          else
          {
            rect.X += quietZone.Right;
            rect.Y += quietZone.Bottom;
          }

          rect.Width -= quietZone.Left + quietZone.Right;
          rect.Height -= quietZone.Top + quietZone.Bottom;
        }

        // Scales about the bounds' top-left corner, so the location stays fixed while the unscaled
        // rect is enlarged.
        g.Transform = Matrix3x2.CreateScale(barcode.ScaleFactor, new Vector2(bounds.X, bounds.Y)) * g.Transform;

        drawer.Draw(rect, barcode.Text, barcode.CodeType, barcode.GetHorizontalAlignType(), barcode.GetVerticalAlignType());
      }
      finally
      {
        // Restores the caller's transform even if the renderer throws.
        g.Transform = oldTransform;
      }
    }

    /// <summary>
    /// Measure the size of a barcode.
    /// </summary>
    /// <param name="g">The Graphics object from which to measure.</param>
    /// <returns>The size of the barcode</returns>
    /// <exception cref="System.ArgumentException">
    /// An invalid property value is set.
    /// </exception>
    public static SizeF MeasureBarcode(this Drawing.GcGraphics g, IxmeZo barcode)
    {
      barcode.ValidateOptions();

      var drawer = barcode.GetRenderer(g);

      // The renderer's size does not include the quiet zone, so it is added below using the same
      // axis swap as DrawBarcode.
      var size = drawer.MeasureBarcode(barcode.Text, barcode.CodeType);

      var options = barcode.Options;
      var quiteZone = options.QuietZone;
      if (options.IsVerticalDirection)
      {
        size.Width += quiteZone.Top + quiteZone.Bottom;
        size.Height += quiteZone.Left + quiteZone.Right;
      }
      else
      {
        size.Width += quiteZone.Left + quiteZone.Right;
        size.Height += quiteZone.Top + quiteZone.Bottom;
      }

      // Stored so that a later DrawBarcode with exactly these bounds skips the divide and keeps
      // the measured size exactly.
      barcode.UnscaledSize = size;
      barcode.ScaledSize = new SizeF(size.Width * barcode.ScaleFactor, size.Height * barcode.ScaleFactor);
      return barcode.ScaledSize;
    }
  }
}
