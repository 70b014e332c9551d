/*
 * Draws a text layout onto a GDI+ Graphics by rasterizing it with the library's own bitmap
 * graphics and then drawing that bitmap. DrawLayout sizes the area from the layout's maximum size,
 * falling back to its content size, and DrawLayoutArea does the work. It skips text outside the
 * clip and creates a transparent 32-bit ARGB bitmap scaled by the current transform. It then wraps
 * the locked bitmap memory in a GcBitmap to draw the layout, and draws the bitmap back at unscaled
 * size.
 */
using GrapeCity.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Text;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Adapters
{
    internal sealed class GdiTextLayoutRenderer : ITextLayoutRenderer
    {
        public void DrawLayout(TextLayout layout, Graphics graphics, PointF location)
        {
            var layoutLocation = location;
            var x = layoutLocation.X;
            // 'currentY' is the top of the layout.
            var currentY = layoutLocation.Y;

            // A null MaxWidth or MaxHeight falls back to the measured content size; only the
            // rectangle's size is used below.
            var clientRect = new RectangleF(0, 0, layout.MaxWidth ?? layout.ContentWidth, layout.MaxHeight ?? layout.ContentHeight);

            this.DrawLayoutArea(layout, graphics, x, currentY, clientRect);
        }

        /// <summary>
        /// Draws the <see cref="TextLayout"/> at the specified position
        /// through an intermediate bitmap.
        /// </summary>
        /// <param name="area">A <see cref="RectangleF"/>
        /// which defines text layout boundaries.</param>
        private void DrawLayoutArea(TextLayout layout, Graphics graphics, float x, float y,
            RectangleF area)
        {
            RectangleF rect = new RectangleF(new PointF(x, y), new SizeF(area.Width, area.Height));

            // A rectangle without positive width and height draws nothing.
            if (rect.IsEmpty)
                return;

            var clipBounds = graphics.ClipBounds;
            if (!clipBounds.IsEmpty)
            {
                // If text is out of control boundaries, do not print anything to avoid GDI+ out of memory exception.
                var intersect = rect;
                if (!clipBounds.IntersectsWith(intersect))
                    return;
            }

            // Calculate and consider the transform matrix
            var m = graphics.Transform.Elements;
            // Scale factors are the lengths of the transform's axis vectors, so rotation doesn't
            // change them. Scale 2 gives sx = sy = 2, and a 100×20 area becomes a 200×40 pixel
            // bitmap.
            var sx = (float)Math.Sqrt(m[0] * m[0] + m[2] * m[2]);
            var sy = (float)Math.Sqrt(m[1] * m[1] + m[3] * m[3]);

            var cx = (int)Math.Round(rect.Width * sx);
            var cy = (int)Math.Round(rect.Height * sy);

            // Rounding can give zero pixels for tiny areas, and nothing is drawn then.
            if (cy <= 0 || cx <= 0)
                return;

            using (Bitmap bmp = new Bitmap(cx, cy,
                PixelFormat.Format32bppArgb))
            {
                using (Graphics gBmp = Graphics.FromImage(bmp))
                {
                    gBmp.Clear(Color.Transparent);
                }

                // The locked pixel buffer goes to GcBitmap as raw memory, so it stays locked until
                // the GcBitmap and its graphics are disposed; the finally unlocks it only
                // afterwards.
                BitmapData bd = bmp.LockBits(
                    new Rectangle(0, 0, cx, cy),
                    ImageLockMode.WriteOnly,
                    PixelFormat.Format32bppArgb);

                try
                {
                    // DPI is scaled by the same factors, so the layout's units fill the enlarged
                    // bitmap.
                    using (GcBitmap gcBitmap = new GcBitmap(bd.Scan0, cx, cy, false, false, graphics.DpiX * sx, graphics.DpiY * sy))
                    {
                        gcBitmap.ApplyLicenseKey(Registration.Key);

                        using (var gcGraphics = gcBitmap.CreateGraphics(Color.Transparent))
                        {
                            gcGraphics.DrawTextLayout(layout, PointF.Empty);
                        }
                    }
                }
                finally
                {
                    bmp.UnlockBits(bd);
                }

                var savedPixelOffsetMode = graphics.PixelOffsetMode;
                var savedInterpolationMode = graphics.InterpolationMode;

                try
                {
                    // Pure scaling has M12 = 0, so the product is zero and nearest-neighbour
                    // sampling copies bitmap pixels one-to-one. When both M11 and M12 are
                    // non-zero, bicubic filtering resamples the bitmap.
                    graphics.InterpolationMode = Math.Abs((m[0] * m[1])) > 1e-6f              // if this is a rotation or shear matrix
                        ? System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic
                        : System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                    graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;

                    // Dividing the pixel size by the scale brings the bitmap back to layout units,
                    // for example 200 / 2 = 100, and the transform then scales it to device
                    // pixels.
                    RectangleF bounds = new RectangleF(rect.Location, new SizeF(bmp.Width / sx, bmp.Height / sy));
                    graphics.DrawImage(bmp, bounds);
                }
                finally
                {
                    graphics.PixelOffsetMode = savedPixelOffsetMode;
                    graphics.InterpolationMode = savedInterpolationMode;
                }
            }
        }
    }
}
