/*
 * Paints an image annotation as stacked layers on top of the shared text helpers from
 * TextAnnotationRenderer: background fill first, then the background image clipped to the
 * annotation's device bounds, then the text, then the border when ShowBorder is set. Without an
 * image it falls back to fill, text and optional border. The image's pixel size is turned into a
 * device size, and BackgroundLayout decides whether it is stretched, zoomed, tiled or offset
 * inside the bounds. The clip set for the image is reset before the text is drawn.
 */
using GrapeCity.QuaveRen.Document.Section.Annotations;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Annotations
{
    /// <summary>
    /// Provides basic implementation of the <see cref="AnnotationImage"/> drawing on GDI surface.
    /// </summary>
    internal sealed class ImageAnnotationRenderer : TextAnnotationRenderer<AnnotationImage>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageAnnotationRenderer"/> class.
        /// </summary>
        /// <param name="annotation">The image annotation.</param>
        /// <exception cref="ArgumentNullException"><paramref name="annotation"/> is <c>null</c>.</exception>
        public ImageAnnotationRenderer(AnnotationImage annotation)
            : base(annotation)
        {
        }

        /// <summary>
        /// Draws the annotation on GDI surface.
        /// </summary>
        /// <param name="g">The graphics.</param>
        /// <param name="pt">The location of annotation group.</param>
        /// <param name="isAnnotationGroup">if set to <c>true</c> the annotation is part of the annotation group.</param>
        public override void Paint(Graphics g, PointF pt, bool isAnnotationGroup, bool printing)
        {
            // Device bounds come from Annotation.Bounds shifted by the group origin; ToScaledRect
            // multiplies by 100 for a group and by the DPI otherwise, e.g. X=1 and Width=2 with
            // pt.X=0.5 at 96 DPI give left 144 and width 192.
            RectangleF nodeBounds = Annotation.Bounds;
            RectangleF bounds = nodeBounds;
            bounds.Offset(pt);
            bounds = UnitConverter.ToScaledRect(g, bounds, isAnnotationGroup);

            // The fill is drawn first so that the image and text paint over it.
            FillBackground(g, pt, isAnnotationGroup, printing);

            // Without an image, text and border are still drawn in the same order as the image
            // path.
            if (Annotation.BackgroundImage == null)
            {
                DrawText(g, pt, isAnnotationGroup, printing);
                if (Annotation.ShowBorder)
                    DrawBorder(g, pt, isAnnotationGroup, printing);
                return;
            }

            // picture in given annotation and its size should be the same as picture in backgroup image of the worksapce 
            float w = Annotation.BackgroundImage.Width * g.DpiX / AnnotationDefaults.bcam;
            // w and h scale the image's pixel size by the device DPI and divide by
            // AnnotationDefaults.bcam and bcan.
            float h = Annotation.BackgroundImage.Height * g.DpiY / AnnotationDefaults.bcan;

            // Zoom divides by w and h below; returning here also skips the text and the border.
            if (w == 0 || h == 0)
            {
                return;
            }

            // x and y are whole-pixel offsets inside the bounds, and size starts as the image's
            // natural device size; a layout that sets no offset keeps that edge at 0.
            int x = 0;
            int y = 0;
            SizeF size = new SizeF(w, h);
            switch (Annotation.BackgroundLayout)
            {
                case ImageLayout.Stretch:
                    size = bounds.Size;
                    break;
                // Zoom keeps the aspect ratio and centers the image, e.g. bounds 200x100 and image
                // 100x100 give nr=min(2,1)=1, size 100x100, x=50, y=0.
                case ImageLayout.Zoom:
                    var nrx = bounds.Width / w;
                    var nry = bounds.Height / h;
                    var nr = Math.Min(nrx, nry);
                    size = new SizeF(w * nr, h * nr);
                    x = (int)Math.Round((bounds.Width - size.Width) / 2);
                    y = (int)Math.Round((bounds.Height - size.Height) / 2);
                    break;
                // Offsets go negative when the image is larger than the bounds; the clip then cuts
                // the overflow.
                case ImageLayout.Bottom:
                    x = (int)Math.Round((bounds.Width - w) / 2);
                    y = (int)Math.Round(bounds.Height - h);
                    break;
                case ImageLayout.Center:
                    x = (int)Math.Round((bounds.Width - w) / 2);
                    y = (int)Math.Round((bounds.Height - h) / 2);
                    break;
                case ImageLayout.Left:
                    y = (int)Math.Round((bounds.Height - h) / 2);
                    break;
                case ImageLayout.LeftBottom:
                    y = (int)Math.Round(bounds.Height - h);
                    break;
                case ImageLayout.Right:
                    x = (int)Math.Round(bounds.Width - w);
                    y = (int)Math.Round((bounds.Height - h) / 2);
                    break;
                case ImageLayout.RightBottom:
                    x = (int)Math.Round(bounds.Width - w);
                    y = (int)Math.Round(bounds.Height - h);
                    break;
                case ImageLayout.RightTop:
                    x = (int)Math.Round(bounds.Width - w);
                    break;
                case ImageLayout.Top:
                    x = (int)Math.Round((bounds.Width - w) / 2);
                    break;
            }

            var clip = bounds;
            // The clip keeps stretched, offset or tiled pixels inside the annotation's bounds.
            g.SetClip(clip);
            if (Annotation.BackgroundLayout == ImageLayout.Tile)
            {
                // Tile ignores x, y and size. The image is first redrawn at its rounded device
                // size so that one texture cell is w by h.
                int intWidth = (int)Math.Round(w);
                int intHeight = (int)Math.Round(h);

                using (var b = new Bitmap(intWidth, intHeight))
                {
                    using (var gi = Graphics.FromImage(b))
                    {
                        gi.DrawImage(Annotation.BackgroundImage, 0, 0, intWidth, intHeight);
                    }

                    using (TextureBrush brush = new TextureBrush(b, WrapMode.Tile))
                    {
                        // Moving the brush puts the tile grid's origin at the bounds' top-left
                        // corner rather than at the device origin.
                        brush.TranslateTransform(bounds.X, bounds.Y);
                        g.FillRectangle(brush, bounds);
                    }
                }
            }
            else
            {
                // The location uses the same origin as bounds, truncated to whole pixels and
                // shifted one pixel right and down before the layout offset is added.
                PointF location = UnitConverter.ToDevicePoint(g, new PointF(pt.X + Annotation.X, pt.Y + Annotation.Y), isAnnotationGroup);
                int X = (int)location.X + x + 1;
                int Y = (int)location.Y + y + 1;

                RectangleF rectangle = new RectangleF(new Point(X, Y), size);
                // The source rectangle covers the whole image in pixels, so the entire picture is
                // scaled into the target rectangle.
                g.DrawImage(
                    Annotation.BackgroundImage,
                    rectangle,
                    new RectangleF(Point.Empty, Annotation.BackgroundImage.Size),
                    GraphicsUnit.Pixel);
            }
            // The clip is reset so that the text and border are not limited to the image's bounds.
            g.ResetClip();
            DrawText(g, pt, isAnnotationGroup, printing);

            if (!Annotation.ShowBorder)
                return;

            DrawBorder(g, pt, isAnnotationGroup, printing);
        }
    }
}
