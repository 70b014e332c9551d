/*
 * Renders vector icons into a bitmap. Subclasses build a GraphicsPath once through CreatePath, and
 * this class keeps it. GetImage returns the cached image when there is one. Otherwise it clones
 * the path and maps its view box into the DPI-scaled size, keeping the aspect ratio and leaving
 * room for the stroke. It then fills and/or strokes the path, mirrors the result for
 * right-to-left, and caches it. Without an explicit size, the path's own bounds supply the size.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

#nullable enable
namespace C1.Framework
{
  internal abstract class VectorIconRenderer : IconRenderer
  {
    private bool _disposed;
    private GraphicsPath _path;

    protected abstract GraphicsPath? CreatePath();

    protected VectorIconRenderer(C1VectorIcon icon, int deviceDpi = 96)
      : base((C1Icon) icon, deviceDpi)
    {
    }

    /// <summary>
    /// Uses its own flag so the path is disposed once. The base call releases the cached image and
    /// the icon subscription.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (this._disposed)
        return;
      base.Dispose(disposing);
      if (disposing)
        this._path?.Dispose();
      this._disposed = true;
    }

    protected C1VectorIcon? VectorIcon => this.Icon as C1VectorIcon;

    /// <summary>
    /// The path is created lazily on first use and then reused. A null result from CreatePath is
    /// retried on the next access.
    /// </summary>
    private GraphicsPath? Path
    {
      get
      {
        if (this._path == null)
          this._path = this.CreatePath();
        return this._path;
      }
    }

    public override Size Size
    {
      get
      {
        Size size = base.Size;
        if (!size.IsEmpty)
          return size;
        // Falls back to the path's bounds rounded to whole pixels. For example, bounds of 0.4,0.4
        // to 15.6,15.6 give 15x15, or 16x16 if the width is 15.6.
        GraphicsPath path = this.Path;
        return path != null ? Rectangle.Round(path.GetBounds()).Size : Size.Empty;
      }
      set => base.Size = value;
    }

    public Rectangle ViewBox
    {
      get
      {
        C1VectorIcon vectorIcon = this.VectorIcon;
        return vectorIcon == null ? Rectangle.Empty : vectorIcon.ViewBox;
      }
    }

    public float StrokeThickness
    {
      get
      {
        C1VectorIcon vectorIcon = this.VectorIcon;
        return vectorIcon == null ? 0.0f : vectorIcon.StrokeThickness;
      }
    }

    public Color Stroke
    {
      get
      {
        C1VectorIcon vectorIcon = this.VectorIcon;
        return vectorIcon == null ? Color.Empty : vectorIcon.Stroke;
      }
    }

    public bool AllowSmoothing
    {
      get
      {
        C1VectorIcon vectorIcon = this.VectorIcon;
        return vectorIcon != null && vectorIcon.AllowSmoothing;
      }
    }

    protected virtual bool IsFilled => true;

    /// <summary>
    /// A stroke is drawn over a fill only when both a positive thickness and a non-empty stroke
    /// color are set.
    /// </summary>
    protected bool HasStroke => (double) this.StrokeThickness > 0.0 && this.Stroke != Color.Empty;

    public override System.Drawing.Image? GetImage()
    {
      Size scaledSize = this.ScaledSize;
      System.Drawing.Image image = this.CachedImage;
      if (image != null)
        return image;
      int width = scaledSize.Width;
      int height = scaledSize.Height;
      // A zero or negative scaled size produces no image.
      if (width <= 0 || height <= 0)
        return (System.Drawing.Image) null;
      image = (System.Drawing.Image) new Bitmap(width, height);
      using (Graphics graphics = Graphics.FromImage(image))
      {
        // The clone is transformed, not the cached path, so repeated renders at other sizes start
        // from the untouched shape.
        using (GraphicsPath pathData = this.Path?.Clone() as GraphicsPath)
        {
          if (pathData == null)
            return (System.Drawing.Image) null;
          // An empty ViewBox means the path's own rounded bounds are fitted instead.
          Rectangle rectangle = this.ViewBox.IsEmpty ? Rectangle.Round(pathData.GetBounds()) : this.ViewBox;
          // The transform is skipped only when the box already matches the bitmap exactly, sits at
          // the origin and there is no stroke.
          if (rectangle.Width != width || rectangle.Height != height || (double) this.StrokeThickness > 0.0 || rectangle.X != 0 || rectangle.Y != 0)
          {
            float offsetX;
            float offsetY = offsetX = this.StrokeThickness * 0.5f;
            // Half the stroke is reserved on each side. For example, a 24x24 bitmap, a 16x16 view
            // box and stroke 2 give scale (24-2)/16 = 1.375 and an offset of 1.
            float scaleX = ((float) width - this.StrokeThickness) / (float) rectangle.Width;
            float scaleY = ((float) height - this.StrokeThickness) / (float) rectangle.Height;
            float scale = Math.Min(scaleX, scaleY);
            // The axis with spare room is centered. For example, a 32x16 bitmap and a 16x16 box
            // give scale 1, and the X offset grows by (32-16)/2 = 8.
            if (scaleX != scale)
              offsetX += ((float) width - (float) rectangle.Width * scale) * 0.5f;
            if (scaleY != scale)
              offsetY += ((float) height - (float) rectangle.Height * scale) * 0.5f;
            float x = offsetX - (float) rectangle.X * scale;
            // The translation is truncated toward zero to whole pixels.
            float dx = (float) (int) x;
            float y = offsetY - (float) rectangle.Y * scale;
            float dy = (float) (int) y;
            Matrix matrix = new Matrix();
            // With the default prepend order, points are scaled first and then translated.
            if ((double) dx != 0.0 || (double) dy != 0.0)
              matrix.Translate(dx, dy);
            if ((double) scale != 1.0)
              matrix.Scale(scale, scale);
            if ((double) scale != 1.0 || (double) dx != 0.0 || (double) dy != 0.0)
              pathData.Transform(matrix);
          }
          Color color = this.Color;
          // The background is cleared to BackColor, which is transparent when it is empty.
          graphics.Clear(this.BackColor);
          if (this.IsFilled)
          {
            using (SolidBrush solidBrush = new SolidBrush(color))
            {
              graphics.SmoothingMode = this.AllowSmoothing ? SmoothingMode.AntiAlias : SmoothingMode.None;
              graphics.InterpolationMode = InterpolationMode.High;
              graphics.FillPath((Brush) solidBrush, pathData);
            }
            if (this.HasStroke)
              this.DrawStroke(graphics, pathData, this.Stroke);
          }
          else
            this.DrawStroke(graphics, pathData, color);
        }
      }
      // The mirror is applied to the finished image, so the cached image is already flipped.
      if (this.RightToLeft)
        image.RotateFlip(RotateFlipType.RotateNoneFlipX);
      this.CachedImage = image;
      return image;
    }

    private void DrawStroke(Graphics g, GraphicsPath path, Color color)
    {
      using (Pen pen = new Pen(color, this.StrokeThickness))
      {
        // Strokes use HighQuality smoothing, while fills use AntiAlias; both are turned off when
        // the icon disallows smoothing.
        g.SmoothingMode = this.AllowSmoothing ? SmoothingMode.HighQuality : SmoothingMode.None;
        g.InterpolationMode = InterpolationMode.HighQualityBilinear;
        g.DrawPath(pen, path);
      }
    }
  }
}
